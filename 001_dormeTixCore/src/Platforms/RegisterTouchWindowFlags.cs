/*
 * Two combinable touch registration option bits, with values 1 and 2.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum RegisterTouchWindowFlags : uint
{
    TWF_FINETOUCH = 1u,
    TWF_WANTPALM = 2u
}
