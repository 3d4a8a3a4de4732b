/*
 * Layered-window update bits, each a distinct power of two, combinable.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum UpdateLayeredWindowFlags : int
{
    ULW_ALPHA = 0x2,
    ULW_COLORKEY = 0x1,
    ULW_OPAQUE = 0x4,
    ULW_EX_NORESIZE = 0x8
}
