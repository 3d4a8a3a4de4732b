/*
 * Two enums with identical values, one uint-backed and one int-backed.
 */
namespace dormeTix.Core.Platforms;

public enum ScrollBars : uint
{
    SB_HORZ = 0,
    SB_VERT = 1,
    SB_CTL = 2,
    SB_BOTH = 3
}

public enum ScrollBarDirection
{
    SB_HORZ = 0,
    SB_VERT = 1,
    SB_CTL = 2,
    SB_BOTH = 3
}
