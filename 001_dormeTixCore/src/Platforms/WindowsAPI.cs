/*
 * Declares the Win32 calls, error codes and HRESULT helpers the file layer uses. ErrorCodeFromHR
 * and MakeHRFromErrorCode convert between Win32 codes and FACILITY_WIN32 HRESULTs, and GetMessage
 * turns a code into text. Each import sets SetLastError, so the caller can read the failure code
 * with Marshal.GetLastWin32Error right after the call.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace dormeTix.Core.Platforms
{
    /// <summary>
    /// kernel32 and shlwapi functions used by the file system layer. Under Mono,
    /// dormeTix.Core.dll.config maps kernel32.dll to the stand-in libkernel32.so beside the assembly.
    /// </summary>
    internal static class WindowsAPI
    {
        /// <summary>
        /// Win32 codes to compare with Marshal.GetLastWin32Error, or with ErrorCodeFromHR applied
        /// to an exception's HResult.
        /// </summary>
        public const int ERROR_FILE_NOT_FOUND = 2;
        public const int ERROR_PATH_NOT_FOUND = 3;
        public const int ERROR_ACCESS_DENIED = 5;
        public const int ERROR_INVALID_DRIVE = 15;
        public const int ERROR_FILENAME_EXCED_RANGE = 206;

        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// The Win32 error code that an HRESULT of FACILITY_WIN32 carries; any other HRESULT is returned as is.
        /// </summary>
        public static int ErrorCodeFromHR(int hr)
        {
            // For example, 0x80070005 has the upper half 0x8007 and gives 5, while 0x80004005
            // comes back unchanged.
            return (hr & unchecked((int)0xFFFF0000)) == unchecked((int)0x80070000) ? hr & 0xFFFF : hr;
        }

        /// <summary>
        /// HRESULT_FROM_WIN32.
        /// </summary>
        public static int MakeHRFromErrorCode(int errorCode)
        {
            // Zero and negative values are kept as they are; 2 becomes 0x80070002, so
            // ErrorCodeFromHR gives 2 back.
            return errorCode <= 0 ? errorCode : unchecked((int)0x80070000) | (errorCode & 0xFFFF);
        }

        /// <summary>
        /// The system's message text for a Win32 error code.
        /// </summary>
        public static string GetMessage(int errorCode)
        {
            return new Win32Exception(errorCode).Message;
        }

        /// <summary>
        /// Returns the unique number used, or 0 on failure; the StringBuilder needs room for 260
        /// characters.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetTempFileNameW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetTempFileName(string lpPathName, string lpPrefixString, uint uUnique, StringBuilder lpTempFileName);

        [DllImport("kernel32.dll", EntryPoint = "CreateDirectoryW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CreateDirectory(string lpPathName, IntPtr lpSecurityAttributes);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetThreadErrorMode(ErrorModes dwNewMode, out ErrorModes lpOldMode);

        /// <summary>
        /// On failure the call returns 0xFFFFFFFF, which arrives here as a FileAttributes value
        /// with every bit set.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetFileAttributesW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern FileAttributes GetFileAttributes(string lpFileName);

        /// <summary>
        /// Any handle other than INVALID_HANDLE_VALUE stays open until it is passed to FindClose.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "FindFirstFileExW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindFirstFileEx(string lpFileName, FINDEX_INFO_LEVELS fInfoLevelId, out WIN32_FIND_DATA lpFindFileData,
            FINDEX_SEARCH_OPS fSearchOp, IntPtr lpSearchFilter, int dwAdditionalFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FindClose(IntPtr hFindFile);

        [DllImport("kernel32.dll", EntryPoint = "MoveFileExW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);

        /// <summary>
        /// The new link's name comes first and the existing file second; the security attributes
        /// must be IntPtr.Zero.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateHardLinkW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CreateHardLink(string lpFileName, string lpExistingFileName, IntPtr lpSecurityAttributes);

        /// <summary>
        /// pszPath needs room for 260 characters, and the attributes tell whether pszFrom and pszTo
        /// are folders. False means no relative path exists, as happens across drives.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "PathRelativePathToW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PathRelativePathTo(StringBuilder pszPath, string pszFrom, FileAttributes dwAttrFrom, string pszTo, FileAttributes dwAttrTo);
    }
}
