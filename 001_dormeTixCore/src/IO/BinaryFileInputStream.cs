/*
 * Reads fixed-size binary records from a file opened read-only. Each record is read as
 * Marshal.SizeOf(T) bytes through a BinaryReader that wraps this same stream, then pinned and
 * marshalled into a T. The reader and the stream share one position, so the overloads that take a
 * position just set Position before reading. PeekStruct restores the position afterwards.
 * ReadBytes returns raw bytes, and Remaining gives the bytes left.
 */
using System.Runtime.InteropServices;
using System.IO;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.IO
{
    public class BinaryFileInputStream : FileStream
    {
        /// <summary>
        /// Wraps this very stream, so its reads and the inherited Position move together.
        /// </summary>
        private readonly BinaryReader breader;

        // properties

        public bool IsValid
        {
            // CanRead turns false once the stream is closed, so this reports whether reads are
            // still possible.
            get { return CanRead; }
        }

        /// <summary>
        /// Bytes between the current position and the end; for a 100-byte file at position 40 this
        /// is 60.
        /// </summary>
        public long Remaining
        {
            get { return Length - Position; }
        }

        //ctor

        public BinaryFileInputStream(string filename) :
            base(filename, FileMode.Open, FileAccess.Read)
        {
            breader = new BinaryReader(this, EncodingHelper.Default);
            breader.BaseStream.Position = 0;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
                breader.Dispose();
            base.Dispose(disposing);
        }


        // methods

        public byte[] ReadBytes(int nbytes)
        {
            return breader.ReadBytes(nbytes);
        }


        public T[] ReadStructs<T>(int ncount)
        {
            // A count of zero yields an empty array; records are read back to back from the
            // current position, so ncount records consume ncount times SizeOf<T>() bytes.
            var u = new T[ncount];
            for (int k = 0; k < ncount; k++)
                u[k] = ReadStruct<T>();
            return u;
        }


        public static int SizeOf<T>()
        {
            return Marshal.SizeOf(typeof(T));
        }


        public T ReadStruct<T>()
        {
            // A default handle is not allocated, so the finally block frees it only when pinning
            // actually happened, even if the read throws first.
            var gc = new GCHandle();
            try
            {
                var t = typeof(T);
                var n = Marshal.SizeOf(t);
                var b = breader.ReadBytes(n);
                // A short read at the end of the file would leave PtrToStructure reading past b.
                if (b.Length < n)
                    throw new EndOfStreamException();
                gc = GCHandle.Alloc(b, GCHandleType.Pinned); // don't need Unsafe, everything is blittable
                // Copies the pinned bytes into a new T laid out by its marshalling rules; the
                // handle is released in finally right after.
                return (T)Marshal.PtrToStructure(gc.AddrOfPinnedObject(), t);
            }
            finally
            {
                if (gc.IsAllocated)
                    gc.Free();
            }
        }


        public T ReadStruct<T>(long position)
        {
            // Moves the stream position for good, so later reads continue after this record.
            Position = position;
            return ReadStruct<T>();
        }


        public T[] ReadStructs<T>(int ncount, long position)
        {
            Position = position;
            var u = new T[ncount];
            for (int k = 0; k < ncount; k++)
                u[k] = ReadStruct<T>();
            return u;
        }


        public T PeekStruct<T>(long position)
        {
            // Saves the position so the finally block can put it back whether the read succeeds or
            // throws, leaving the stream where the caller had it.
            var position0 = Position;
            Position = position;
            try
            {
                return ReadStruct<T>();
            }
            finally
            {
                Position = position0;
            }
        }
    }
}
