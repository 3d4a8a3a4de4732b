using System;

namespace dormeTix.Core.Platforms;

/// <summary>
/// Flags used with the TRACKMOUSEEVENT structure.
/// </summary>
[Flags]
public enum TMEFlags : uint
{
    /// <summary>
    /// The caller wants to cancel a prior tracking request. The caller should also specify the type
    /// of tracking that must be canceled.
    /// For example, to cancel the HOVER and LEAVE notifications, use the TME_CANCEL | TME_HOVER |
    /// TME_LEAVE flags.
    /// </summary>
    TME_CANCEL = 0x80000000,

    /// <summary>
    /// The caller wants hover notification. Notification is delivered as a WM_MOUSEHOVER message.
    /// If the caller requests hover tracking while hover tracking is already active, the hover
    /// timer will be reset.
    /// This flag is ignored if the mouse pointer is not over the specified window or area.
    /// </summary>
    TME_HOVER = 0x00000001,

    /// <summary>
    /// The caller wants leave notification. Notification is delivered as a WM_MOUSELEAVE message.
    /// If the mouse is not over the specified window or area, a leave notification is generated
    /// immediately and no further tracking is performed.
    /// </summary>
    TME_LEAVE = 0x00000002,

    /// <summary>
    /// The caller wishes to receive WM_NCMOUSE* messages. If this flag is not specified, the
    /// WM_MOUSE* messages will not be generated for the non-client area.
    /// </summary>
    TME_NONCLIENT = 0x00000010,

    /// <summary>
    /// The function fills in a TRACKMOUSEEVENT structure that describes the current state of the
    /// tracking for the window. The state is returned asynchronously as it is valid at the time of
    /// function call. It is possible for the low-level tracking event to occur before the function
    /// returns.
    /// </summary>
    TME_QUERY = 0x40000000,
}
