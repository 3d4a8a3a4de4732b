using System;
using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms;

/// <summary>
/// Information about a notification message.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct NMHDR
{
    /// <summary>
    /// A window handle to the control sending the message.
    /// </summary>
    public IntPtr hwndFrom;

    /// <summary>
    /// An identifier of the control sending the message. If hwndFrom is a handle to the control
    /// itself, this member holds the identifier of the control and is not used.
    /// </summary>
    public IntPtr idFrom;

    /// <summary>
    /// The notification code. This member can be one of the common notification codes, such as NM_OUTOFMEMORY, NM_CLICK, NM_DBLCLK, NM_RETURN, and so on, or it can be a control-specific notification code.
    /// </summary>
    public int code;
}
