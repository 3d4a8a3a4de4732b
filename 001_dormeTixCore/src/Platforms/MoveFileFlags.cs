/*
 * Bit values combined with | and passed as MoveFileEx's dwFlags; each holds one bit, so any mix
 * stays distinct.
 */
using System;

namespace dormeTix.Core.Platforms;

/// <summary>
/// The MOVEFILE_ flags of MoveFileEx.
/// </summary>
[Flags]
public enum MoveFileFlags : uint
{
    MOVEFILE_REPLACE_EXISTING = 0x00000001U,
    MOVEFILE_COPY_ALLOWED = 0x00000002U,
    MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004U,
    MOVEFILE_WRITE_THROUGH = 0x00000008U,
    MOVEFILE_CREATE_HARDLINK = 0x00000010U,
    MOVEFILE_FAIL_IF_NOT_TRACKABLE = 0x00000020U
}
