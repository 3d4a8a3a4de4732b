/*
 * Single-bit flags, combinable with OR, grouped into composition and result reading, attribute and
 * clause items. No member uses 0x0040.
 */
using System;

namespace dormeTix.Core.Platforms
{
    [Flags]
    public enum ImmGetCompositionStringFlags : uint
    {
        GCS_COMPREADSTR = 0x0001,
        GCS_COMPREADATTR = 0x0002,
        GCS_COMPREADCLAUSE = 0x0004,
        GCS_COMPSTR = 0x0008,
        GCS_COMPATTR = 0x0010,
        GCS_COMPCLAUSE = 0x0020,
        GCS_CURSORPOS = 0x0080,
        GCS_DELTASTART = 0x0100,
        GCS_RESULTREADSTR = 0x0200,
        GCS_RESULTREADCLAUSE = 0x0400,
        GCS_RESULTSTR = 0x0800,
        GCS_RESULTCLAUSE = 0x1000
    }
}
