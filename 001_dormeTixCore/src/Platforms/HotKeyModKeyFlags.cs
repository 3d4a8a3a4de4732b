/*
 * Modifier key bits that can be combined with bitwise OR.
 */
using System;

namespace dormeTix.Core.Platforms
{
    [Flags]
    public enum HotKeyModKeyFlags : int
    {
        MOD_ALT      = (0x0001),
        MOD_CONTROL  = (0x0002),
        MOD_SHIFT    = (0x0004),
        MOD_WIN      = (0x0008),
        MOD_NOREPEAT = (0x4000)
    }
}
