namespace dormeTix.Core.Platforms;

/// <summary>
/// Stored as int, so cast to a handle before passing it as a window.
/// </summary>
public enum SpecialWindowHandles : int
{
    /// <summary>
    /// All top-level windows in the system, including disabled or invisible windows, overlapped windows, and pop-up windows.
    /// </summary>
    HWND_BROADCAST = 0xFFFF
}
