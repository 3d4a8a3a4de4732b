/*
 * Sequential layout with Unicode strings makes this match the wide-character form that
 * FindFirstFileExW fills.
 */
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace dormeTix.Core.Platforms;

/// <summary>
/// A found file's attributes, times, size and name (FindFirstFileEx).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct WIN32_FIND_DATA
{
    public uint dwFileAttributes;
    public FILETIME ftCreationTime;
    public FILETIME ftLastAccessTime;
    public FILETIME ftLastWriteTime;
    /// <summary>
    /// The size is (nFileSizeHigh &lt;&lt; 32) | nFileSizeLow; high 1 and low 0 give 4294967296
    /// bytes.
    /// </summary>
    public uint nFileSizeHigh;
    public uint nFileSizeLow;
    public uint dwReserved0;
    public uint dwReserved1;
    /// <summary>
    /// 260 characters is MAX_PATH; the alternate name holds a short 8.3 form.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string cFileName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
    public string cAlternateFileName;
}
