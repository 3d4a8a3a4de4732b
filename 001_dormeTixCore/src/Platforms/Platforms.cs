/*
 * Enums of values for native platform calls. Some carry the Flags attribute and combine as bits.
 * Others are plain codes, such as info levels, search operations and window-long indices.
 */
using System;

namespace dormeTix.Core.Platforms
{
    public enum BlendFunctionOpe : byte
    {
        AC_SRC_OVER = 0x00,
        AC_SRC_ALPHA = 0x01
    }

    /// <summary>
    /// Apart from None and Reserved, each member is a single bit, although the enum carries no
    /// Flags attribute.
    /// </summary>
    public enum ConnectOption
    {
        UpdateProfile = 0x00000001,
        UpdateRecent = 0x00000002,
        Temporary = 0x00000004,
        Interactive = 0x00000008,
        Prompt = 0x00000010,
        NeedDrive = 0x00000020,
        Refcount = 0x00000040,
        Redirect = 0x00000080,
        LocalDrive = 0x00000100,
        CurrentMedia = 0x00000200,
        Deferred = 0x00000400,
        /// <summary>
        /// unchecked is needed because 0xFF000000 is larger than int.MaxValue; the value covers the
        /// top eight bits.
        /// </summary>
        Reserved = unchecked((int)0xFF000000),
        CommandLine = 0x00000800,
        SaveCredential = 0x00001000,
        ResetCredential = 0x00002000,
        None = 0
    }

    [Flags]
    public enum DigitizerFlag
    {
        NID_INTEGRATED_TOUCH = 0x00000001,
        NID_EXTERNAL_TOUCH = 0x00000002,
        NID_INTEGRATED_PEN = 0x00000004,
        NID_EXTERNAL_PEN = 0x00000008,
        NID_MULTI_INPUT = 0x00000040,
        NID_READY = 0x00000080
    }

    /// <summary>
    /// Members are not listed in bit order, and SEM_SYSTEM_DEFAULT is zero, meaning no bits set.
    /// </summary>
    [Flags]
    public enum ErrorModes : uint
    {
        SEM_SYSTEM_DEFAULT = 0U,
        SEM_FAILCRITICALERRORS = 1U,
        SEM_NOALIGNMENTFAULTEXCEPT = 4U,
        SEM_NOGPFAULTERRORBOX = 2U,
        SEM_NOOPENFILEERRORBOX = 0x8000U,
    }

    [Flags]
    public enum ExitWindows : uint
    {
        /// <summary>
        /// EWX_LOGOFF is zero, so HasFlag(EWX_LOGOFF) is true for every value.
        /// </summary>
        EWX_LOGOFF = 0x00000000U,
        EWX_SHUTDOWN = 0x00000001U,
        EWX_REBOOT = 0x00000002U,
        EWX_POWEROFF = 0x00000008U,
        EWX_RESTARTAPPS = 0x00000040U,
        EWX_FORCE = 0x00000004U,
        EWX_FORCEIFHUNG = 0x00000010U
    }

    public enum FINDEX_INFO_LEVELS : uint
    {
        FindExInfoStandard  = 0U,
        FindExInfoBasic     = 1U,
        FindExInfoMaxInfoLevel  = 2U
    }

    // The following values are defined for the FINDEX_SEARCH_OPS enumeration when used
    // with FindFirstFileEx.
    // Note:  MAX_SEARCH_OP is not a valid value
    public enum FINDEX_SEARCH_OPS : uint
    {
        /// <summary>
        /// The members take implicit values 0 to 3, so FindExSearchMaxSearchOp equals 3.
        /// </summary>
        FindExSearchNameMatch,
        FindExSearchLimitToDirectories,
        FindExSearchLimitToDevices,
        FindExSearchMaxSearchOp
    }

    public enum GetWindowLongIndex
    {
        /// <summary>
        /// Both indices are negative.
        /// </summary>
        GWL_STYLE = -16,
        GWL_EXSTYLE = -20
    }

    public enum GetWindowType : uint
    {
        /// <summary>
        /// Consecutive codes from 0 to 6, not bits.
        /// </summary>
        GW_HWNDFIRST = 0U,
        GW_HWNDLAST = 1U,
        GW_HWNDNEXT = 2U,
        GW_HWNDPREV = 3U,
        GW_OWNER = 4U,
        GW_CHILD = 5U,
        GW_ENABLEDPOPUP = 6U
    }
}
