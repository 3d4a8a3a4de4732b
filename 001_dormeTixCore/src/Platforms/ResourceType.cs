/*
 * Combinable resource type bits; Any is zero and so sets no bit.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum ResourceType : int
{
    Any = 0,
    Disk = 1,
    Print = 2,
    Reserved = 8,
}
