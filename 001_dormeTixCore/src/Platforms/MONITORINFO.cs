using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms;

/// <summary>
/// Information about a display monitor
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct MONITORINFO
{
    /// <summary>
    /// Must hold the size of this struct before the call, or it may fail.
    /// </summary>
    public int cbSize;
    public RECT rcMonitor;
    public RECT rcWork;
    public MonitorInfoFlags dwFlags;
}
