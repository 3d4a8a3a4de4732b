namespace dormeTix.Core.Platforms;

/// <summary>
/// Determines the action to be taken when the source rectangle extends beyond the edges of
/// a display.
/// </summary>
public enum MonitorOptions : uint
{
    /// <summary>
    /// Returns IntPtr.Zero.
    /// </summary>
    MONITOR_DEFAULTTONULL = 0x00000000,

    /// <summary>
    /// Returns a handle to the primary display monitor.
    /// </summary>
    MONITOR_DEFAULTTOPRIMARY = 0x00000001,

    /// <summary>
    /// Returns a handle to the display monitor that is nearest.
    /// </summary>
    MONITOR_DEFAULTTONEAREST = 0x00000002
}
