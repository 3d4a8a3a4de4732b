using System;

namespace dormeTix.Core.Platforms;

// Monitor info flags
[Flags]
public enum MonitorInfoFlags : uint
{
    /// <summary>
    /// The only defined bit; any other bit set in dwFlags has no named value here.
    /// </summary>
    MONITORINFOF_PRIMARY = 1
}
