namespace dormeTix.Core.Platforms;

/// <summary>
/// Last input info
/// </summary>
public struct LASTINPUTINFO
{
    /// <summary>
    /// Set cbSize to the struct size before use; dwTime is a tick count.
    /// </summary>
    public uint cbSize;
    public uint dwTime;
}
