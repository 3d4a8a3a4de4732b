/*
 * Builds fixed-width text records in a MemoryStream: each write emits exactly count bytes, padding
 * short values with FillByte and cutting long ones. Text fields are left-aligned and cut at the
 * end. Numbers go through WriteNumber, which right-aligns them and keeps their last bytes. The
 * numeric overloads only format the value with ToString, using the current culture or the given
 * format, and a null nullable reaches WriteNumber as a blank field. Dispose disposes the stream
 * even when the caller supplied it; ToArray returns the bytes written so far.
 */
using System;
using System.Text;
using System.IO;
using dormeTix.Core.Utilities;
using dormeTix.Core.Properties;

namespace dormeTix.Core.IO
{
    public class BufferWriter : IDisposable
    {
        private readonly MemoryStream stream;
        private readonly Encoding encoding;

        /// <summary>
        /// Pad byte for short fields and blank values. It starts as a space and can be changed
        /// between writes; with '0', count 4 and the value 42, WriteNumber gives "0042".
        /// </summary>
        public byte FillByte { get; set; }

        public MemoryStream Stream { get { return stream; } }

        public BufferWriter(MemoryStream stream, Encoding encoding)
        {
            this.stream = stream;
            this.encoding = encoding;

            FillByte = (byte)' ';
        }

        public BufferWriter(MemoryStream stream) : this(stream, EncodingHelper.Default)
        {
            // OK
        }


        public BufferWriter() : this(new MemoryStream(), EncodingHelper.Default)
        {
            // OK
        }


        public BufferWriter(Encoding encoding) : this (new MemoryStream(), encoding)
        {
            // OK
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        public byte[] ToArray()
        {
            return stream.ToArray();
        }


        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                stream.Dispose();
        }


        /// <summary>
        /// Writes count copies of FillByte one byte at a time; zero writes nothing.
        /// </summary>
        public void Fill(int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            for (var k = 0; k < count; k++)
                stream.WriteByte(FillByte);
        }


        /// <summary>
        /// Same as Fill(count) but with an explicit byte, leaving FillByte untouched.
        /// </summary>
        public void Fill(int count, byte value)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            for (var k = 0; k < count; k++)
                stream.WriteByte(value);
        }


        #region Byte[]

        /// <summary>
        /// Left-aligns text: "ABCDE" with count 3 writes "ABC", and "AB" with count 4 writes "AB"
        /// and two fill bytes. Null or empty text gives a field of fill bytes only.
        /// </summary>
        public virtual void Write(string value, int count)
        {
            if (count <= 0)
            {
                if (count == 0)
                    return;

                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));
            }

            if (String.IsNullOrEmpty(value))
            {
                Fill(count);
                return;
            }

            // The cut counts encoded bytes, not characters.
            var data = encoding.GetBytes(value);
            var n = Math.Min(data.Length, count);
            stream.Write(data, 0, n);
            if (n < count)
                Fill(count - n);
        }


        /// <summary>
        /// Writes a field of two-byte units: count must be even, and the text is padded with
        /// two-byte pairs up to count.
        /// </summary>
        public void WriteFullwidthString(string value, int count)
        {
            if (count <= 0)
            {
                if (count == 0)
                    return;

                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));
            }

            if ((count & 1) != 0)
                throw new ArgumentException(String.Format(Resources.ValidateOddNumberRejected, count.ToString()), nameof(count));

            // value is first encoded and decoded with the same encoding, so the StringUtility
            // helpers see the text as the encoding will store it; null is treated as empty.
            var s = StringUtility.ToFullwidthKatakana(StringUtility.ReplaceControlChars(encoding.GetString(encoding.GetBytes(value ?? String.Empty)), ' '));
            var data = encoding.GetBytes(s);
            var n = Math.Min(data.Length, count);
            // n is odd only when the encoded text is shorter than count and has an odd byte
            // length, and such text is rejected. Five bytes in a field of 6 throw; eight bytes in
            // a field of 6 are cut to 6 and pass.
            if ((n & 1) != 0)
                throw new ArgumentException(String.Format(Resources.ConvertToFullwidthFailed, value), nameof(value));

            stream.Write(data, 0, n);
            // Pads in pairs; count and n are both even here, so the loop ends exactly at count.
            // For example, n 4 and count 8 add two pairs.
            for (var k = n; k < count; k += 2)
            {
                stream.WriteByte(0x81);
                stream.WriteByte(0x40);
            }
        }


        /// <summary>
        /// A null buffer is accepted only as an empty write. Otherwise the bytes from offset are
        /// copied, up to count, and any shortfall is filled. Length 4, offset 1 and count 5 copy 3
        /// bytes and add 2 fill bytes.
        /// </summary>
        public virtual void Write(byte[] buffer, int offset, int count)
        {
            if (buffer is null)
            {
                if (offset == 0 && count == 0)
                    return;

                throw new ArgumentNullException(nameof(buffer));
            }

            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), String.Format(Resources.ValidateNegativeNumberRejected, offset.ToString()));

            // offset may equal buffer.Length, which copies nothing and fills the whole field.
            if (offset > buffer.Length)
                throw new ArgumentOutOfRangeException(nameof(offset), Resources.IndexOutOfRange);

            if (count <= 0)
            {
                if (count == 0)
                    return;

                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));
            }

            var n = Math.Min(buffer.Length - offset, count);
            stream.Write(buffer, offset, n);
            if (n < count)
                Fill(count - n);
        }


        public void Write(byte[] buffer, int count)
        {
            Write(buffer, 0, count);
        }

        #endregion

        #region Numeric

        /// <summary>
        /// Right-aligns numbers: fill bytes come first, then the value. When the text is longer
        /// than count, only its last count bytes are kept. "12345" with count 3 writes "345"; "7"
        /// with count 3 writes two fill bytes and "7".
        /// </summary>
        public virtual void WriteNumber(string value, int count)
        {
            if (count <= 0)
            {
                if (count == 0)
                    return;

                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));
            }

            if (String.IsNullOrEmpty(value))
            {
                Fill(count);
                return;
            }

            var data = encoding.GetBytes(value);
            var n = Math.Min(data.Length, count);
            if (n < count)
                Fill(count - n);

            // Starting at data.Length - n drops the leading bytes; the start is 0 when the text
            // fits.
            stream.Write(data, data.Length - n, n);
        }


        #region SByte

        public void Write(SByte value, int count)
        {
            // Formats with the current culture and no format string.
            WriteNumber(value.ToString(), count);
        }


        public void Write(SByte? value, int count)
        {
            // A null value passes null on, which WriteNumber turns into count fill bytes.
            WriteNumber(value?.ToString(), count);
        }


        public void Write(SByte value, int count, string format)
        {
            // The format shapes the text before alignment, e.g. "D3" turns 5 into "005", which
            // WriteNumber then right-aligns in count bytes.
            WriteNumber(value.ToString(format), count);
        }


        public void Write(SByte? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region Byte

        public void Write(Byte value, int count)
        {
            WriteNumber(value.ToString(), count);
        }


        public void Write(Byte? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(Byte value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(Byte? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region Int16

        public void Write(Int16 value, int count)
        {
            WriteNumber(value.ToString(), count);
        }


        public void Write(Int16? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(Int16 value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(Int16? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region UInt16

        public void Write(UInt16 value, int count)
        {
            WriteNumber(value.ToString(), count);
        }


        public void Write(UInt16? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(UInt16 value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(UInt16? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region Int32

        public void Write(Int32 value, int count)
        {
            WriteNumber(value.ToString(), count);
        }


        public void Write(Int32? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(Int32 value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(Int32? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region UInt32

        public void Write(UInt32 value, int count)
        {
            WriteNumber(value.ToString(), count);
        }


        public void Write(UInt32? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(UInt32 value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(UInt32? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region Int64

        public void Write(Int64 value, int count)
        {
            // The sign is kept only if it fits: -12345 with count 4 writes "2345".
            WriteNumber(value.ToString(), count);
        }


        public void Write(Int64? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(Int64 value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(Int64? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region UInt64

        public void Write(UInt64 value, int count)
        {
            WriteNumber(value.ToString(), count);
        }


        public void Write(UInt64? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(UInt64 value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(UInt64? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region Single

        public void Write(Single value, int count)
        {
            // With a period as decimal separator, 1234.5 in a width of 4 becomes "34.5", since
            // WriteNumber keeps the right-hand bytes.
            WriteNumber(value.ToString(), count);
        }


        public void Write(Single? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(Single value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(Single? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region Double

        public void Write(Double value, int count)
        {
            WriteNumber(value.ToString(), count);
        }


        public void Write(Double? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(Double value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(Double? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region Decimal

        public void Write(Decimal value, int count)
        {
            // Decimal text keeps the trailing zeros of its scale, so 1.50m writes "1.50" and takes
            // four bytes.
            WriteNumber(value.ToString(), count);
        }


        public void Write(Decimal? value, int count)
        {
            WriteNumber(value?.ToString(), count);
        }


        public void Write(Decimal value, int count, string format)
        {
            WriteNumber(value.ToString(format), count);
        }


        public void Write(Decimal? value, int count, string format)
        {
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #region DateTime

        public void Write(DateTime value, int count, string format)
        {
            // DateTime has only formatted overloads; the format is applied with the current
            // culture, and the result is right-aligned like a number.
            WriteNumber(value.ToString(format), count);
        }


        public void Write(DateTime? value, int count, string format)
        {
            // A null date becomes a field of fill bytes.
            WriteNumber(value?.ToString(format), count);
        }

        #endregion

        #endregion
    }
}
