/*
 * Four ints in left, top, right, bottom order, matching Win32 RECT.
 */
using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms;

[StructLayout(LayoutKind.Sequential)]
public struct RECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}
