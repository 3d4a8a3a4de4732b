namespace dormeTix.Core.Platforms;

/// <summary>
/// Information about the raw input devices of type: Keyoard
/// </summary>
public struct RID_DEVICE_INFO_KEYBOARD
{
    /// <summary>
    /// Six consecutive int fields, 24 bytes, sharing the union space with mouse and hid.
    /// </summary>
    public int dwType;
    public int dwSubType;
    public int dwKeyboardMode;
    public int dwNumberOfFunctionKeys;
    public int dwNumberOfIndicators;
    public int dwNumberOfKeysTotal;
}
