using System;
using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms
{

    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct ICONDIR
    {
        /// <summary>
        /// The ICONDIR header is 6 bytes, packed with no padding.
        /// </summary>
        [FieldOffset(0)]
        public short idReserved;   // Reserved (must be 0)
        [FieldOffset(2)]
        public short idType;       // Resource Type (1 for icons)
        [FieldOffset(4)]
        public short idCount;      // How many images?
    }
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct ICONDIRENTRY
    {
        [FieldOffset(0)]
        public byte bWidth;               // Width, in pixels, of the image
        [FieldOffset(1)]
        public byte bHeight;              // Height, in pixels, of the image
        [FieldOffset(2)]
        public byte bColorCount;          // Number of colors in image (0 if >=8bpp)
        [FieldOffset(3)]
        public byte bReserved;            // Reserved (must be 0)
        [FieldOffset(4)]
        public short wPlanes;             // Color Planes
        [FieldOffset(6)]
        public short wBitCount;           // Bits per pixel
        /// <summary>
        /// wHotspotX and wHotspotY overlap wPlanes and wBitCount, because cursor resources store a
        /// hotspot in those bytes.
        /// </summary>
        [FieldOffset(4)]
        public short wHotspotX;
        [FieldOffset(6)]
        public short wHotspotY;
        /// <summary>
        /// Each entry is 16 bytes.
        /// </summary>
        [FieldOffset(8)]
        public int dwBytesInRes;         // How many bytes in this resource?
        [FieldOffset(12)]
        public int dwImageOffset;         // Where in the file is this image?
    }


}
