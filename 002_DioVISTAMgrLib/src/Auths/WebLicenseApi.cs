/*
 * Mirrors a native licensing library's interface in C#: command and error codes, Win32-style byte
 * and word macros, and a fixed-size user data block. Error values carry the top bit, and
 * EncodeWLERR folds a 16-bit cookie into bits 8–23, which GetWLERRCode masks away and
 * GetWLERRCookie recovers. UserData bounds its strings in the constructor so that Write can place
 * each one, with its terminator, at fixed offsets in a memory-mapped view.
 */
using System;
using System.IO.MemoryMappedFiles;
using DioVISTAMgrLib.Utilities;

namespace DioVISTAMgrLib.Auths
{
    /// <summary>
    /// WeblicenseLib.dllのAPIクラスです。
    /// C/C++のヘッダファイルを可能な範囲でC#に移植したものとなっています。
    /// </summary>
    internal class WebLicenseApi
    {
        public static readonly int WM_WEBLICENSE = NativeMethods.RegisterWindowMessage("WL{09F7EF0B-DF15-40F6-96A0-5C635C360961}");

        #region Win32 macros

        public static ushort LOWORD(uint l) { return (ushort)(l & 0xffff); }
        public static ushort HIWORD(uint l) { return (ushort)((l >> 16) & 0xffff); }

        public static ushort LOWORD(IntPtr l) { return LOWORD((uint)l.ToInt32()); }
        public static ushort HIWORD(IntPtr l) { return HIWORD((uint)l.ToInt32()); }

        public static byte LOBYTE(ushort w) { return (byte)(w & 0xff); }
        public static byte HIBYTE(ushort w) { return (byte)((w >> 8) & 0xff); }

        /// <summary>
        /// The first argument becomes the low part, so MAKEWORD(0x12, 0x34) is 0x3412.
        /// </summary>
        public static ushort MAKEWORD(byte a, byte b) { return (ushort)(a | (b << 8)); }
        public static uint MAKELONG(ushort a, ushort b) { return a | ((uint)b << 16); }
        #endregion

        public const ushort WLCMD_REGISTER = 0x2011;
        public const ushort WLCMD_UNREGISTER = 0x30FA;
        public const ushort WLCMD_GET_PARAMS = 0x3822;
        public const ushort WLCMD_GET_STATUS = 0x40C1;
        public const ushort WLCMD_GET_USER_DATA = 0x4383;

        #region Errors
        public const uint WLERR_ID_MASK = 0x7fff_ffff;

        #region Common errors
        public const uint WLERR_ERROR_BIT = 0x80000000;

        /// <summary>
        /// Keeps only the top bit and the low byte, so 0x80d7d707 gives 0x80000007. Bit 24 is
        /// dropped too, so an internal code reduces to the common code with the same low byte.
        /// </summary>
        public const uint WLERR_CODE_MASK = 0x8000_00ff;

        public const uint WLERR_NO_ERRORS = WLERR_ERROR_BIT + 0;
        public const uint WLERR_INVALID_ARGUMENT = WLERR_ERROR_BIT + 1;
        public const uint WLERR_INVALID_CLIENT = WLERR_ERROR_BIT + 2;
        public const uint WLERR_NOT_STARTED = WLERR_ERROR_BIT + 4;
        public const uint WLERR_SHUTTING_DOWN = WLERR_ERROR_BIT + 5;
        public const uint WLERR_AUTHORIZING = WLERR_ERROR_BIT + 6;
        public const uint WLERR_NOT_AUTHORIZED = WLERR_ERROR_BIT + 7;
        public const uint WLERR_ACTIVATING = WLERR_ERROR_BIT + 8;
        public const uint WLERR_ACTIVATE_FAILED = WLERR_ERROR_BIT + 9;
        public const uint WLERR_INTERNAL_ERROR = WLERR_ERROR_BIT + 10;
        #endregion

        #region Internal errors
        public const uint WLERR_INTERNAL_MASK = WLERR_ERROR_BIT + 0x01000000;

        public const uint WLERR_FIND_SERVER = WLERR_INTERNAL_MASK + 0x001;
        public const uint WLERR_NOT_CONNECTED = WLERR_INTERNAL_MASK + 0x002;
        public const uint WLERR_BAD_COOKIE = WLERR_INTERNAL_MASK + 0x003;
        #endregion
        #endregion

        #region Api

        public const ushort WLERR_COOKIE_MAGIC = 0xe3c5;

        public static bool IsWLERRError(uint dw) { return (dw & WLERR_ERROR_BIT) != 0; }

        /// <summary>
        /// Swaps the cookie's two bytes and XORs the result with the magic value. Cookie 0x1234
        /// becomes 0x3412, then 0xd7d7, so EncodeWLERR(0x80000007, 0x1234) gives 0x80d7d707.
        /// </summary>
        public static ushort EncodeWLERRCookie(ushort cookie) { return (ushort)(MAKEWORD(HIBYTE(cookie), LOBYTE(cookie)) ^ WLERR_COOKIE_MAGIC); }
        public static uint EncodeWLERR(uint err, ushort cookie) { return (err | ((uint)EncodeWLERRCookie(cookie) << 8)); }

        public static uint GetWLERRCode(uint dw) { return (dw & WLERR_CODE_MASK); }
        /// <summary>
        /// Reverses EncodeWLERRCookie by XORing bits 8–23 with the magic value and swapping the
        /// bytes back, so 0x80d7d707 yields 0x1234.
        /// </summary>
        public static ushort GetWLERRCookie(uint dw)
        {
            var c = (ushort)((dw >> 8) ^ WLERR_COOKIE_MAGIC);
            return MAKEWORD(HIBYTE(c), LOBYTE(c));
        }

        public static bool IsWLERRInternal(uint dw) { return ((dw & WLERR_INTERNAL_MASK) == WLERR_INTERNAL_MASK); }
        #endregion

        public const int WLMAX_LICENSE_KEY = 64;
        public const int WLMAX_EMAIL_ADDRESS = 256;
        public const int WLMAX_MAP_DATA_PATH = 1024;

        public struct UserData
        {
            /// <summary>
            /// Equals the regions written by Write: 128 + 512 + 2048 bytes of UTF-16 text, plus 8
            /// bytes for the file time, 2696 in total.
            /// </summary>
            public const int Size = 2696;

            public UserData(string licenseKey, string emailAddress, string mapDataPath, DateTime expire)
            {
                // Unlike the other strings, the map path is not shortened. A length of 1024 or
                // more throws, which keeps room for the terminator.
                if (mapDataPath.Length >= WLMAX_MAP_DATA_PATH) throw new ArgumentOutOfRangeException(nameof(mapDataPath));
                LicenseKey = Trim(licenseKey, WLMAX_LICENSE_KEY);
                EMailAddress = Trim(emailAddress, WLMAX_EMAIL_ADDRESS);
                MapDataPath = mapDataPath;
                Expire = expire;
            }

            /// <summary>
            /// Null becomes empty, and a string of size characters or more is cut to size - 1. A
            /// 64-character key keeps 63, leaving the last slot for the terminator.
            /// </summary>
            private static string Trim(string s, int size)
            {
                if (s == null) return string.Empty;
                if (s.Length < size) return s;
                return s.Substring(0, size - 1);
            }

            public void Write(MemoryMappedViewAccessor accessor)
            {
                var offs = 0L;
                // Each region is twice the matching WLMAX_ limit, because chars are written as
                // 2-byte UTF-16 units.
                WriteArray(accessor, offs, LicenseKey); offs += 128;
                WriteArray(accessor, offs, EMailAddress); offs += 512;
                WriteArray(accessor, offs, MapDataPath); offs += 2048;
                // Stored at offset 2688 as a 64-bit UTC file time; ToFileTimeUtc throws for dates
                // before 1601.
                accessor.Write(offs, Expire.ToFileTimeUtc());
            }

            private static void WriteArray(MemoryMappedViewAccessor accessor, long offset, string s)
            {
                var chars = s.ToCharArray();
                var count = chars.Length;
                accessor.WriteArray(offset, chars, 0, count);
                // Adds a 2-byte null after the text; later bytes in the region are not cleared.
                accessor.Write(offset + count * 2, (char)0);
            }

            public string LicenseKey { get; }
            public string EMailAddress { get; }
            public string MapDataPath { get; }
            public DateTime Expire { get; }
        }
    }
}
