/*
 * Parses fixed-width text fields out of a byte array by moving a single forward cursor, offset,
 * which each read advances. Reads are limited to the first Length bytes, which may be fewer than
 * the array holds. A field that would run past Length throws instead of returning partial data;
 * only Read(byte[],int,int) copies less near the end. Each typed reader decodes its field with
 * ReadString or ReadTrimmedString using the encoding given at construction, then parses it with
 * that type's TryParse. Nullable readers treat a field of only blanks or control bytes as null.
 */
using System;
using System.Text;
using System.Linq;
using System.Globalization;
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;
using System.ComponentModel.DataAnnotations;

namespace dormeTix.Core.IO
{
    /// <summary>
    /// Keeps the caller's array rather than a copy, so changes the caller makes to it after
    /// construction show up in later reads.
    /// </summary>
    public class BufferReader
    {
        /// <summary>
        /// Shared zero-length result for ReadBytes(0), so empty reads allocate nothing.
        /// </summary>
        private static readonly byte[] EmptyBytes = Array.Empty<byte>();

        private readonly byte[] buffer;
        private readonly Encoding encoding;
        /// <summary>
        /// Cursor into buffer; starts at 0, only grows, and is kept at or below Length by the
        /// checks in each read.
        /// </summary>
        private int offset;

        public int Offset { get { return offset; } }

        public int Length { get; }

        /// <summary>
        /// Passing buffer?.Length lets a null array reach the main constructor's check and raise
        /// ArgumentNullException instead of failing here.
        /// </summary>
        public BufferReader(byte[] buffer, Encoding encoding) : this(buffer, buffer?.Length ?? 0, encoding)
        {
            // OK
        }


        public BufferReader(byte[] buffer) : this(buffer, buffer?.Length ?? 0, EncodingHelper.Default)
        {
            // OK
        }


        /// <summary>
        /// count becomes Length, the readable prefix of the array; with a 100-byte array and count
        /// 60, bytes 60 to 99 are never read.
        /// </summary>
        public BufferReader(byte[] buffer, int count, Encoding encoding)
        {
            if (buffer is null)
                throw new ArgumentNullException(nameof(buffer));

            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            if (count > buffer.Length)
                throw new ArgumentOutOfRangeException(nameof(count), Resources.CountOutOfRange);

            this.buffer = buffer;
            offset = 0;
            Length = count;
            this.encoding = encoding;
        }


        public BufferReader(byte[] buffer, int count) : this(buffer, count, EncodingHelper.Default)
        {
            // OK
        }


        /// <summary>
        /// Moves past count bytes without decoding them; zero is allowed, and a skip that would
        /// pass Length throws and leaves offset unchanged.
        /// </summary>
        public void Skip(int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            if (offset + count > Length)
                throw new IndexOutOfRangeException(String.Format(Resources.IndexOutOfRange_Detail, Length.ToString(), offset.ToString(), count.ToString()));

            offset += count;
        }


        public string ReadString(int count)
        {
            // A zero width returns an empty string without any bounds check; a negative one
            // throws.
            if (count <= 0)
                return count == 0 ? String.Empty : throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            if (offset + count > Length)
                throw new IndexOutOfRangeException(String.Format(Resources.IndexOutOfRange_Detail, Length.ToString(), offset.ToString(), count.ToString()));
        
            // Decodes the whole field as is, trailing blanks included; the nullable readers use
            // ReadTrimmedString instead.
            var t = encoding.GetString(buffer, offset, count);
            offset += count;

            return t;
        }


        public string ReadTrimmedString(int count)
        {
            if (count <= 0)
                return count == 0 ? String.Empty : throw new ArgumentOutOfRangeException(nameof(count), String.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            if (offset + count > Length)
                throw new IndexOutOfRangeException(String.Format(Resources.IndexOutOfRange_Detail, Length.ToString(), offset.ToString(), count.ToString()));

            // Trims at byte level before decoding: any trailing byte at or below a space is
            // dropped, NUL and control bytes included. For the bytes '4', '2', ' ', 0 with count
            // 4, the result is "42".
            var end = offset + count;
            while (end > offset && buffer[end - 1] <= (byte)' ')
                end--;

            string t;
            // A field of only such bytes yields an empty string, which the nullable readers turn
            // into null.
            if (end == offset)
                t = String.Empty;
            else
                t = encoding.GetString(buffer, offset, end - offset);

            // The cursor moves past the full width, not just the kept text, so the next field
            // starts in the right place.
            offset += count;
            return t;
        }


        public string ReadWhitespaceTrimmedString(int count)
        {
            // Trims after decoding instead, so characters are judged as text rather than as raw
            // bytes.
            var s = ReadString(count);
            return s.TrimEnd(); // no null character, all spaces are removed
        }


        public int Read(byte[] buffer, int index, int count)
        {
            if (buffer is null)
                throw new ArgumentNullException(nameof(buffer), Resources.ArgumentNullBuffer);

            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index), string.Format(Resources.ValidateNegativeNumberRejected, index.ToString()));

            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), string.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            if (buffer.Length < index + count)
                throw new ArgumentException(Resources.ArgumentInvalidOffsetLength);

            // Unlike the other reads, a request past Length is clamped rather than rejected. With
            // Length 10, offset 8 and count 5, two bytes are copied and 2 is returned; at the end
            // 0 is returned. The destination is still checked against the full count above.
            count = Math.Min(count, Length - offset);

            Buffer.BlockCopy(this.buffer, offset, buffer, index, count);
            offset += count;
            return count;
        }


        #region Buffer

        public byte[] ReadBytes(int count)
        {
            if (count <= 0)
                return count == 0 ? EmptyBytes : throw new ArgumentOutOfRangeException(nameof(count), string.Format(Resources.ValidateNegativeNumberRejected, count.ToString()));

            if (offset + count > Length)
                throw new IndexOutOfRangeException(String.Format(Resources.IndexOutOfRange_Detail, Length.ToString(), offset.ToString(), count.ToString()));

            // Returns a fresh copy, so the caller may change it without touching the source
            // buffer.
            var data = new byte[count];
            Buffer.BlockCopy(buffer, offset, data, 0, count);
            offset += count;
            return data;
        }

        #endregion

        #region Byte

        /// <summary>
        /// count is the field width in bytes. The field is parsed untrimmed, relying on TryParse
        /// with no provider or style: that means the current culture and integer style, which
        /// accepts leading and trailing white space but not NUL bytes.
        /// </summary>
        public byte ReadByte(int count)
        {
            var s = ReadString(count);
            if (byte.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Byte)));
        }


        public byte? ReadNullableByte(int count)
        {
            // Trailing blanks and control bytes are cut first, so a field of only spaces gives
            // null; text that does not parse still throws FormatException.
            var s = ReadTrimmedString(count);
            if (s.Length==0)
                return null;

            if (byte.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Byte)));
        }

        #endregion

        #region SByte

        /// <summary>
        /// SByte holds -128 to 127, so a field containing "200" fails TryParse and throws
        /// FormatException with the field text in the message.
        /// </summary>
        public sbyte ReadSByte(int count)
        {
            var s = ReadString(count);
            if (sbyte.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(SByte)));
        }


        public sbyte? ReadNullableSByte(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (sbyte.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(SByte)));
        }

        #endregion

        #region Int16

        /// <summary>
        /// The whole field must parse: "  -12" in a width of 5 gives -12, while "12ab" throws
        /// FormatException.
        /// </summary>
        public short ReadInt16(int count)
        {
            var s = ReadString(count);
            if (short.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Int16)));
        }


        public short? ReadNullableInt16(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (short.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Int16)));
        }

        #endregion

        #region UInt16

        /// <summary>
        /// TryParse enforces the range, so "70000" fails for UInt16 and throws rather than
        /// wrapping.
        /// </summary>
        public ushort ReadUInt16(int count)
        {
            var s = ReadString(count);
            if (ushort.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(UInt16)));
        }


        public ushort? ReadNullableUInt16(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (ushort.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(UInt16)));
        }

        #endregion

        #region Int32

        /// <summary>
        /// Fields wider than the number are fine as long as the padding is white space, for example
        /// "   123" with count 6.
        /// </summary>
        public int ReadInt32(int count)
        {
            var s = ReadString(count);
            if (int.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Int32)));
        }


        public int? ReadNullableInt32(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (int.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Int32)));
        }

        #endregion

        #region UInt32

        public uint ReadUInt32(int count)
        {
            var s = ReadString(count);
            if (uint.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(UInt32)));
        }


        public uint? ReadNullableUInt32(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (uint.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(UInt32)));
        }

        #endregion

        #region Int64

        /// <summary>
        /// A value beyond the Int64 range makes TryParse fail, which is reported as
        /// FormatException.
        /// </summary>
        public Int64 ReadInt64(int count)
        {
            var s = ReadString(count);
            if (Int64.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Int64)));
        }


        public Int64? ReadNullableInt64(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (Int64.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Int64)));
        }

        #endregion

        #region UInt64

        /// <summary>
        /// A leading minus sign makes TryParse fail for UInt64, so "-1" throws FormatException.
        /// </summary>
        public UInt64 ReadUInt64(int count)
        {
            var s = ReadString(count);
            if (UInt64.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(UInt64)));
        }


        public UInt64? ReadNullableUInt64(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (UInt64.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(UInt64)));
        }

        #endregion

        #region Single

        /// <summary>
        /// Parsed with the current culture, so the decimal separator it expects depends on that
        /// culture; "1,5" and "1.5" can give different results across cultures.
        /// </summary>
        public float ReadSingle(int count)
        {
            var s = ReadString(count);
            if (Single.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Single)));
        }


        public float? ReadNullableSingle(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (Single.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Single)));
        }

        #endregion

        #region Double

        /// <summary>
        /// Same culture rule as ReadSingle; the float style also accepts an exponent such as "1E3".
        /// </summary>
        public double ReadDouble(int count)
        {
            var s = ReadString(count);
            if (double.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Double)));
        }


        public double? ReadNullableDouble(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (double.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Double)));
        }

        #endregion

        #region Decimal

        /// <summary>
        /// decimal.TryParse uses the Number style, which allows a sign, a decimal point and
        /// thousands separators but no exponent.
        /// </summary>
        public decimal ReadDecimal(int count)
        {
            var s = ReadString(count);
            if (decimal.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Decimal)));
        }


        public decimal? ReadNullableDecimal(int count)
        {
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (decimal.TryParse(s, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(Decimal)));
        }

        #endregion

        #region DateTime

        /// <summary>
        /// Unlike the numeric readers, dates use the invariant culture and an exact format with no
        /// white space allowed, so the field text must match the format exactly. An 8-byte field
        /// with an 8-character format works; padded text fails.
        /// </summary>
        public DateTime ReadDateTime(int count, string format)
        {
            var s = ReadString(count);
            if (DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(DateTime)));
        }


        public DateTime? ReadNullableDateTime(int count, string format)
        {
            // The trimmed text is parsed, so trailing padding is tolerated here, unlike in
            // ReadDateTime.
            var s = ReadTrimmedString(count);
            if (s.Length == 0)
                return null;

            if (DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var v))
                return v;

            throw new FormatException(String.Format(Resources.ConvertInvalidValue, s, nameof(DateTime)));
        }

        #endregion
    }
}
