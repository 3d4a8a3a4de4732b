/*
 * Sequential-layout struct and flag enums for native gesture interop. The struct's fields marshal
 * in declared order, and cbSize holds the size of the struct.
 */
using System;
using System.Runtime.InteropServices;



namespace dormeTix.Core.Platforms
{
    [StructLayout(LayoutKind.Sequential)]
    public struct GESTUREINFO
    {
        public int cbSize;

        public int dwFlags;
        public int dwID;
        public IntPtr hwndTarget;
        /// <summary>
        /// Marshals the nested POINTS value inline as a struct.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public POINTS ptsLocation;
        public int dwInstanceID;
        public int dwSequenceID;
        public ulong ullArguments;

        public uint cbExtraArgs;
    }




    /// <summary>
    /// Several members share the value 1 and GC_ROLLOVER aliases GC_PRESSANDTAP, so a bit test
    /// cannot tell those members apart; only the PAN_WITH members are distinct bits.
    /// </summary>
    [Flags()]
    public enum GestureConfiguration
    {
        None = 0,
        GC_ALLGESTURES = (0x00000001),
        GC_ZOOM = (0x00000001),
        GC_PAN = (0x00000001),
        GC_PAN_WITH_SINGLE_FINGER_VERTICALLY = (0x00000002),
        GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY = (0x00000004),
        GC_PAN_WITH_GUTTER = (0x00000008),
        GC_PAN_WITH_INERTIA = (0x00000010),
        GC_ROTATE = (0x00000001),
        GC_TWOFINGERTAP = (0x00000001),
        GC_PRESSANDTAP = (0x00000001),
        GC_ROLLOVER = GC_PRESSANDTAP
    }

    /// <summary>
    /// The three members are separate bits, so they can be combined.
    /// </summary>
    [Flags]
    public enum GestureFlags
    {
        GF_BEGIN = 0x00000001,
        GF_INERTIA = 0x00000002,
        GF_END = 0x00000004
    }
}
