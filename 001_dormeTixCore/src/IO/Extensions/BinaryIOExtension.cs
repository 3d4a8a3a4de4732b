/*
 * Adds BinaryReader and BinaryWriter helpers for four formats: raw structures copied by
 * marshaling, count-prefixed string arrays, big-endian numbers (these types otherwise handle
 * numbers only as little-endian) and MFC-style archived strings. Each ReadXxxBE reverses the
 * matching WriteBE byte for byte, so values round-trip. ReadMFCStringLength decodes the
 * variable-length prefix of an MFC string, and ReadMFCString uses the character size it reports to
 * choose between decoding bytes and reading 2-byte little-endian characters.
 */
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace dormeTix.Core.IO.Extensions
{
  public static class BinaryIOExtension
  {
    // BinaryReader

    /// <summary>
    /// 
    /// Reads a structure. The endianness of the structure data is left unchanged. 
    /// The caller must specify the structure type as the type parameter of the method call.
    /// </summary>
    /// <typeparam name="T">structure type</typeparam>
    /// <param name="br">BinaryReader</param>
    /// <returns>a structure object</returns>
    public static T ReadStruct<T>(this BinaryReader br)
    {
      var t = typeof(T);
      var size = Marshal.SizeOf(t);
      var array = br.ReadBytes(size);
      // Marshal.SizeOf gives the unmanaged size, so the byte layout follows the struct's
      // marshaling attributes. The array is pinned to keep its address fixed during the copy, and
      // the handle is freed in finally even if PtrToStructure throws.
      var handle = GCHandle.Alloc(array, GCHandleType.Pinned);
      try
      {
        return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), t);
      }
      finally
      {
        handle.Free();
      }
    }

    /// <summary>
    /// Reads an array of structures. The endianness of the structure data is left unchanged. 
    /// The caller must specify the structure type as the type parameter of the method call.
    /// </summary>
    /// <typeparam name="T">structure type</typeparam>
    /// <param name="br">BinaryReader</param>
    /// <returns>an array of structure</returns>
    public static T[] ReadStructs<T>(this BinaryReader br, int ncount)
    {
      // The ncount structures are read back to back; a count of 0 returns an empty array.
      var array = new T[ncount];
      for (int i = 0; i < ncount; i++)
      {
        array[i] = ReadStruct<T>(br);
      }
      return array;
    }

    /// <summary>
    /// Write string array.
    /// </summary>
    public static void Write(this BinaryWriter bw, string[] strings)
    {
      // Layout: a 4-byte little-endian count, then each string written through
      // BinaryWriter.Write(string), which prefixes its byte length in the writer's encoding.
      // ReadStrings reads exactly this layout.
      bw.Write(strings.Length);
      for (int i = 0; i < strings.Length; ++i)
      {
        bw.Write(strings[i]);
      }
    }

    /// <summary>
    /// Read string array.
    /// </summary>
    /// <returns>String Array</returns>
    public static string[] ReadStrings(this BinaryReader br)
    {
      int ncount = br.ReadInt32();
      // A negative count makes the array allocation throw OverflowException.
      var strings = new string[ncount];
      for (int i = 0; i < ncount; ++i)
      {
        strings[i] = br.ReadString();
      }
      return strings;
    }

    // BinaryReader

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>short</returns>
    public static short ReadInt16BE(this BinaryReader br)
    {
      byte high = br.ReadByte();
      byte low = br.ReadByte();
      // Example: bytes FF FE give 0xFFFE, which the unchecked cast turns into -2.
      return unchecked((short)((high << 8) | low));
    }

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>ushort</returns>
    public static ushort ReadUInt16BE(this BinaryReader br)
    {
      byte high = br.ReadByte();
      byte low = br.ReadByte();
      return unchecked((ushort)((high << 8) | low));
    }

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>int</returns>
    public static int ReadInt32BE(this BinaryReader br)
    {
      byte msb3 = br.ReadByte();
      byte msb2 = br.ReadByte();
      byte msb1 = br.ReadByte();
      byte msb0 = br.ReadByte();
      // Byte shifts run in int, so msb3 << 24 is negative for bytes of 0x80 and above. Each part
      // is cast to uint before OR-ing, and only the final cast reinterprets the bits. Example:
      // bytes 00 00 01 02 give 258.
      return unchecked((int)((uint)(msb3 << 24) | (uint)(msb2 << 16) | (uint)(msb1 << 8) | (uint)(msb0)));
    }

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>uint</returns>
    public static uint ReadUInt32BE(this BinaryReader br)
    {
      byte msb3 = br.ReadByte();
      byte msb2 = br.ReadByte();
      byte msb1 = br.ReadByte();
      byte msb0 = br.ReadByte();
      return unchecked((uint)(msb3 << 24) | (uint)(msb2 << 16) | (uint)(msb1 << 8) | (uint)(msb0));
    }

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>long</returns>
    public static long ReadInt64BE(this BinaryReader br)
    {
      byte himsb3 = br.ReadByte();
      byte himsb2 = br.ReadByte();
      byte himsb1 = br.ReadByte();
      byte himsb0 = br.ReadByte();
      byte lomsb3 = br.ReadByte();
      byte lomsb2 = br.ReadByte();
      byte lomsb1 = br.ReadByte();
      byte lomsb0 = br.ReadByte();
      int hi = unchecked((int)((uint)(himsb3 << 24) | (uint)(himsb2 << 16) | (uint)(himsb1 << 8) | (uint)(himsb0)));
      uint lo = unchecked((uint)(lomsb3 << 24) | (uint)(lomsb2 << 16) | (uint)(lomsb1 << 8) | (uint)(lomsb0));
      // hi passes through uint before widening, so a negative hi is not sign-extended over the
      // upper half. Example: bytes 00 00 00 01 00 00 00 02 give 4294967298.
      return unchecked((long)(((ulong)((uint)hi) << 32) | lo));
    }

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>ulong</returns>
    public static ulong ReadUInt64BE(this BinaryReader br)
    {
      byte himsb3 = br.ReadByte();
      byte himsb2 = br.ReadByte();
      byte himsb1 = br.ReadByte();
      byte himsb0 = br.ReadByte();
      byte lomsb3 = br.ReadByte();
      byte lomsb2 = br.ReadByte();
      byte lomsb1 = br.ReadByte();
      byte lomsb0 = br.ReadByte();
      int hi = unchecked((int)((uint)(himsb3 << 24) | (uint)(himsb2 << 16) | (uint)(himsb1 << 8) | (uint)(himsb0)));
      uint lo = unchecked((uint)(lomsb3 << 24) | (uint)(lomsb2 << 16) | (uint)(lomsb1 << 8) | (uint)(lomsb0));
      return unchecked(((ulong)((uint)hi) << 32) | lo);
    }

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>float</returns>
    public static unsafe float ReadSingleBE(this BinaryReader br)
    {
      byte msb3 = br.ReadByte();
      byte msb2 = br.ReadByte();
      byte msb1 = br.ReadByte();
      byte msb0 = br.ReadByte();
      uint returnValue = unchecked((uint)(msb3 << 24) | (uint)(msb2 << 16) | (uint)(msb1 << 8) | (uint)(msb0));
      // The pointer cast reinterprets the assembled bits as an IEEE 754 single without conversion,
      // so bytes 3F 80 00 00 read as 1.0f. This requires the project to allow unsafe code.
      return *(float*)&returnValue;
    }

    /// <summary>
    /// ビッグエンディアンでデータ型を返す.
    /// </summary>
    /// <returns>double</returns>
    public static unsafe double ReadDoubleBE(this BinaryReader br)
    {
      byte himsb3 = br.ReadByte();
      byte himsb2 = br.ReadByte();
      byte himsb1 = br.ReadByte();
      byte himsb0 = br.ReadByte();
      byte lomsb3 = br.ReadByte();
      byte lomsb2 = br.ReadByte();
      byte lomsb1 = br.ReadByte();
      byte lomsb0 = br.ReadByte();
      int hi = unchecked((int)((uint)(himsb3 << 24) | (uint)(himsb2 << 16) | (uint)(himsb1 << 8) | (uint)(himsb0)));
      uint lo = unchecked((uint)(lomsb3 << 24) | (uint)(lomsb2 << 16) | (uint)(lomsb1 << 8) | (uint)(lomsb0));
      ulong returnValue = unchecked(((ulong)((uint)hi) << 32) | lo);
      // The same bit reinterpretation for a double: bytes 3F F0 00 00 00 00 00 00 read as 1.0.
      return *(double*)&returnValue;
    }

    // BinaryWriter

    /// <summary>
    /// WriteBE(short)
    /// </summary>
    public static void WriteBE(this BinaryWriter bw, short value)
    {
      // The most significant byte goes first, and each byte cast keeps the low 8 bits, so -2 is
      // written as FF FE.
      bw.Write(unchecked((byte)(value >> 8)));
      bw.Write(unchecked((byte)(value)));
    }

    /// <summary>
    /// WriteBE(ushort)
    /// </summary>
    public static void WriteBE(this BinaryWriter bw, ushort value)
    {
      bw.Write(unchecked((byte)(value >> 8)));
      bw.Write(unchecked((byte)(value)));
    }

    /// <summary>
    /// WriteBE(int)
    /// </summary>
    public static void WriteBE(this BinaryWriter bw, int value)
    {
      bw.Write(unchecked((byte)(value >> 24)));
      bw.Write(unchecked((byte)(value >> 16)));
      bw.Write(unchecked((byte)(value >> 8)));
      bw.Write(unchecked((byte)(value)));
    }

    /// <summary>
    /// WriteBE(uint)
    /// </summary>
    public static void WriteBE(this BinaryWriter bw, uint value)
    {
      bw.Write(unchecked((byte)(value >> 24)));
      bw.Write(unchecked((byte)(value >> 16)));
      bw.Write(unchecked((byte)(value >> 8)));
      bw.Write(unchecked((byte)(value)));
    }

    /// <summary>
    /// WriteBE(long)
    /// </summary>
    public static void WriteBE(this BinaryWriter bw, long value)
    {
      // The value is split into 32-bit halves and the high half is written first, mirroring
      // ReadInt64BE.
      uint hi = unchecked((uint)(value >> 32));
      uint lo = unchecked((uint)(value));
      bw.Write(unchecked((byte)(hi >> 24)));
      bw.Write(unchecked((byte)(hi >> 16)));
      bw.Write(unchecked((byte)(hi >> 8)));
      bw.Write(unchecked((byte)(hi)));
      bw.Write(unchecked((byte)(lo >> 24)));
      bw.Write(unchecked((byte)(lo >> 16)));
      bw.Write(unchecked((byte)(lo >> 8)));
      bw.Write(unchecked((byte)(lo)));
    }

    /// <summary>
    /// WriteBE(ulong)
    /// </summary>
    public static void WriteBE(this BinaryWriter bw, ulong value)
    {
      uint hi = unchecked((uint)(value >> 32));
      uint lo = unchecked((uint)(value));
      bw.Write(unchecked((byte)(hi >> 24)));
      bw.Write(unchecked((byte)(hi >> 16)));
      bw.Write(unchecked((byte)(hi >> 8)));
      bw.Write(unchecked((byte)(hi)));
      bw.Write(unchecked((byte)(lo >> 24)));
      bw.Write(unchecked((byte)(lo >> 16)));
      bw.Write(unchecked((byte)(lo >> 8)));
      bw.Write(unchecked((byte)(lo)));
    }

    /// <summary>
    /// WriteBE(float)
    /// </summary>
    public static unsafe void WriteBE(this BinaryWriter bw, float value)
    {
      // Writes the raw IEEE 754 bits, so values such as -0.0 and NaN payloads are kept exactly.
      uint tmp = *(uint*)&(value);
      bw.Write(unchecked((byte)(tmp >> 24)));
      bw.Write(unchecked((byte)(tmp >> 16)));
      bw.Write(unchecked((byte)(tmp >> 8)));
      bw.Write(unchecked((byte)(tmp)));
    }

    /// <summary>
    /// WriteBE(double)
    /// </summary>
    public static unsafe void WriteBE(this BinaryWriter bw, double value)
    {
      ulong tmp = *(ulong*)&(value);
      uint hi = unchecked((uint)(tmp >> 32));
      uint lo = unchecked((uint)(tmp));
      bw.Write(unchecked((byte)(hi >> 24)));
      bw.Write(unchecked((byte)(hi >> 16)));
      bw.Write(unchecked((byte)(hi >> 8)));
      bw.Write(unchecked((byte)(hi)));
      bw.Write(unchecked((byte)(lo >> 24)));
      bw.Write(unchecked((byte)(lo >> 16)));
      bw.Write(unchecked((byte)(lo >> 8)));
      bw.Write(unchecked((byte)(lo)));
    }

    /// <summary>
    /// リトルエンディアン Unicode 文字 (2 バイト) を読み取り、Char 値として返し、ストリームの現在位置を 2 バイト進める.
    /// </summary>
    /// <returns>リトルエンディアン Unicode 文字 (2 バイト)</returns>
    public static char ReadUnicodeChar(this BinaryReader br)
    {
      // C# evaluates operands left to right, so the first byte read is the low byte: bytes 41 00
      // give 'A'. Only one UTF-16 unit is read, so a surrogate pair takes two calls.
      return unchecked((char)(br.ReadByte() | (br.ReadByte() << 8)));
    }

    /// <summary>
    /// リトルエンディアン Unicode 文字列 (2 バイト) を読み取り、Char 配列として返し、ストリームの現在位置を count * 2 バイト進める.
    /// </summary>
    /// <returns>リトルエンディアン Unicode 文字 (2 バイト)</returns>
    public static char[] ReadUnicodeChars(this BinaryReader br, int count)
    {
      var chars = new char[count];
      for (int i = 0; i < count; ++i)
      {
        chars[i] = br.ReadUnicodeChar();
      }
      return chars;
    }

    /// <summary>
    /// Decodes the MFC string length prefix. A byte below 0xFF is the length. 0xFF escapes to a
    /// UInt16, where 0xFFFE marks 2-byte characters and restarts the byte-then-UInt16 sequence.
    /// 0xFFFF escapes to a UInt32, and 0xFFFFFFFF escapes to a UInt64. Examples: 05 gives 5
    /// one-byte characters, FF 2C 01 gives 300, and FF FE FF 03 gives 3 two-byte characters. The
    /// result counts characters, not bytes, and charSize ends as 1 or 2.
    /// </summary>
    public static int ReadMFCStringLength(this BinaryReader br, out int charSize)
    {
      charSize = 1;

      uint cch = br.ReadByte();
      if (cch < 0xff)
      {
        return unchecked((int)cch);
      }

      // BinaryReader reads this UInt16 as little-endian, so the bytes FE FF form the 0xFFFE
      // marker.
      cch = br.ReadUInt16();
      if (cch == 0xFFFE)
      {
        charSize = 2;
        cch = br.ReadByte();
        if (cch < 0xff)
        {
          return unchecked((int)cch);
        }

        cch = br.ReadUInt16();
      }
      
      if (cch < 0xffff)
      {
        return unchecked((int)cch);
      }

      cch = br.ReadUInt32();
      // A length above int.MaxValue, in either the UInt32 or the UInt64 form, ends in
      // FileFormatException.
      if (cch < 0xffffffff)
      {
        if (cch <= 0x7fffffff)
        {
          return unchecked((int)cch);
        }
      }
      else
      {
        var lcch = br.ReadUInt64();
        if (lcch <= 0x7fffffff)
        {
          return unchecked((int)lcch);
        }
      }

      throw new FileFormatException(Resources.UnsupportedStringLength);
    }

    /// <summary>
    /// MFCの読み出し用に拡張してある.
    /// </summary>
    /// <returns>文字列</returns>
    public static string ReadMFCString(this BinaryReader br)
    {
      return br.ReadMFCString(EncodingHelper.Default);
    }

    /// <summary>
    /// MFCの読み出し用に拡張してある.
    /// </summary>
    /// <returns>文字列</returns>
    public static string ReadMFCString(this BinaryReader br, Encoding encoding)
    {
      int charSize;
      int cch = br.ReadMFCStringLength(out charSize);

      // With charSize 1, cch bytes are read and decoded with the given encoding. With charSize 2,
      // cch UTF-16 little-endian units are read, which is 2 * cch bytes.
      if (charSize == 1)
      {
        return encoding.GetString(br.ReadBytes(cch));
      }
      else
      {
        return new string(br.ReadUnicodeChars(cch));
      }
    }
  }
}
