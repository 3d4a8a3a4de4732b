/*
 * Two 32-bit ints in x, y order, matching the Win32 POINT.
 */
using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms;

[StructLayout(LayoutKind.Sequential)]
public struct POINT
{
    public int x;
    public int y;
}
