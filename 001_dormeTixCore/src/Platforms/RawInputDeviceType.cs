/*
 * Device kind codes 0 to 2, stored in RID_DEVICE_INFO.dwType to pick its overlapping member.
 */
namespace dormeTix.Core.Platforms;

public enum RawInputDeviceType : int
{
    RIM_TYPEMOUSE = 0,
    RIM_TYPEKEYBOARD = 1,
    RIM_TYPEHID = 2
}
