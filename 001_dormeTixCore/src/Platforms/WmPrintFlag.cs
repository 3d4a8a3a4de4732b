/*
 * Print option bits, one power of two each from 0x1 to 0x20.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum WmPrintFlag : int
{
    PRF_CHECKVISIBLE = 0x1,
    PRF_NONCLIENT = 0x2,
    PRF_CLIENT = 0x4,
    PRF_ERASEBKGND = 0x8,
    PRF_CHILDREN = 0x10,
    PRF_OWNED = 0x20
}
