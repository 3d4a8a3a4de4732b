/*
 * Int command values that choose which raw input device detail is queried.
 */
namespace dormeTix.Core.Platforms;

public enum RawInputDeviceInformationCommand : int
{
    RIDI_DEVICENAME = 536870919,
    RIDI_DEVICEINFO = 536870923,
    RIDI_PREPARSEDDATA = 536870917
}
