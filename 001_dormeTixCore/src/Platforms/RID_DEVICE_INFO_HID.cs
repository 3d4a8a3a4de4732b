namespace dormeTix.Core.Platforms;

/// <summary>
/// Information about the raw input devices of type: HID
/// </summary>
public struct RID_DEVICE_INFO_HID
{
    /// <summary>
    /// Vendor and product ids are signed ints here, so high values read as negative.
    /// </summary>
    public int dwVendorId;
    public int dwProductId;
    public int dwVersionNumber;
    public ushort usUsagePage;
    public ushort usUsage;
}
