/*
 * Touch point data; dwFlags and dwMask hold the flag enums below, and the nint fields change size
 * with process bitness.
 */
namespace dormeTix.Core.Platforms;

public struct TOUCHINPUT
{
    public int x;
    public int y;
    public nint hSource;
    public int dwID;
    public TouchEventFlags dwFlags;
    public TouchInputMaskFlags dwMask;
    public int dwTime;
    public nint dwExtraInfo;
    public int cxContact;
    public int cyContact;
}
