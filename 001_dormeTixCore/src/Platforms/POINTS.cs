using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms;

/// <summary>   The points. </summary>
[StructLayout(LayoutKind.Sequential)]
public struct POINTS
{
    /// <summary>
    /// Sixteen-bit coordinates, so values outside -32768 to 32767 cannot be stored.
    /// </summary>
    public short x;
    public short y;
}
