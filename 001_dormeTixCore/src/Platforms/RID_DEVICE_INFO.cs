using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms;

/// <summary>
/// Defines the information about a raw input device.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct RID_DEVICE_INFO
{
    /// <summary>
    /// Explicit offsets make mouse, keyboard and hid overlap at offset eight; read only the member
    /// matching dwType.
    /// </summary>
    [FieldOffset(0)]
    public int cbSize;
    [FieldOffset(4)]
    public RawInputDeviceType dwType;
    [FieldOffset(8)]
    public RID_DEVICE_INFO_MOUSE mouse;
    [FieldOffset(8)]
    public RID_DEVICE_INFO_KEYBOARD keyboard;
    [FieldOffset(8)]
    public RID_DEVICE_INFO_HID hid;
}
