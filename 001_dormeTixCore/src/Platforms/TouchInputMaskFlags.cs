/*
 * Mask bits held in TOUCHINPUT.dwMask, three distinct powers of two.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum TouchInputMaskFlags : int
{
    TIMEFROMSYSTEM = 1,
    EXTRAINFO = 2,
    CONTACTAREA = 4
}
