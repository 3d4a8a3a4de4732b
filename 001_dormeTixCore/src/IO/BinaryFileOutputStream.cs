/*
 * Writes fixed-size binary records to a file that is created, or truncated if it exists, on open.
 * Each T is marshalled into a new pinned buffer of Marshal.SizeOf(T) bytes and handed to a
 * BinaryWriter that wraps this same stream. Writer exposes that BinaryWriter, so raw writes and
 * record writes share one position.
 */
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.IO
{
    public class BinaryFileOutputStream : FileStream
    {
        private readonly BinaryWriter bwriter;

        public BinaryWriter Writer
        {
            get { return bwriter; }
        }

        // properties

        public bool IsValid
        {
            // CanWrite turns false once the stream is closed.
            get { return CanWrite; }
        }

        // ctor

        public BinaryFileOutputStream(string filename) :
            base(filename, FileMode.Create, FileAccess.Write)
        {
            bwriter = new BinaryWriter(this, EncodingHelper.Default);
            bwriter.BaseStream.Position = 0;
        }


        /// <summary>
        /// The writer is flushed, not disposed: disposing it would close this stream and so call
        /// Dispose again. base.Dispose then finishes the FileStream cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                bwriter.Flush();
            base.Dispose(disposing);
        }


        // methods

        public void WriteBytes(byte[] bytes)
        {
            bwriter.Write(bytes);
        }


        public static int SizeOf<T>()
        {
            return Marshal.SizeOf(typeof(T));
        }


        public void WriteStruct<T>([DisallowNull] T data)
        {
            var gc = new GCHandle();
            try
            {
                var n = Marshal.SizeOf(typeof(T));
                // Sized from the marshalled layout, so every record takes exactly SizeOf<T>()
                // bytes in the file.
                var b = new byte[n];
                gc = GCHandle.Alloc(b, GCHandleType.Pinned);
                Marshal.StructureToPtr(data, gc.AddrOfPinnedObject(), false); // don't need Unsafe, everything is blittable
                bwriter.Write(b);
            }
            finally
            {
                // Freed only if Alloc succeeded; a default handle reports not allocated.
                if (gc.IsAllocated)
                    gc.Free();
            }
        }


        public void WriteStruct<T>(T[] data)
        {
            // Records are written in array order with no header or count, so a reader must know
            // the count to read them back.
            for (int k = 0; k < data.Length; k++)
                WriteStruct(data[k]);
        }
    }
}
