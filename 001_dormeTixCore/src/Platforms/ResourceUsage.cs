/*
 * Combinable usage bits; All is 16 | 2 | 1 = 19, leaving out NoLocalDevice and Sibling.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum ResourceUsage : int
{
    Connectable = 1,
    Container = 2,
    NoLocalDevice = 4,
    Sibling = 8,
    Attached = 16,
    All = (Attached | Container | Connectable),
}
