namespace dormeTix.Core.Platforms;

/// <summary>
/// Information about the raw input devices of type: Mouse
/// </summary>
public struct RID_DEVICE_INFO_MOUSE
{
    public int dwId;
    public int dwNumberOfButtons;
    public int dwSampleRate;
    /// <summary>
    /// A C# bool field, placed after three ints at offset twelve.
    /// </summary>
    public bool fHasHorizontalWheel;
}
