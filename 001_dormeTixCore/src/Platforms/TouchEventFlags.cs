/*
 * Touch event state bits, each a separate power of two, combinable.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum TouchEventFlags : int
{
    MOVE = 1,
    DOWN = 2,
    UP = 4,
    INRANGE = 8,
    PRIMARY = 16,
    NOCOALESCE = 32,
    PEN = 64
}
