/*
 * Mouse input fields as ints; dwExtraInfo is pointer-sized through nint.
 */
namespace dormeTix.Core.Platforms;

public struct MOUSEINPUT
{
    public int dx;
    public int dy;
    public int mouseData;
    public int dwFlags;
    public int time;
    public nint dwExtraInfo;
}
