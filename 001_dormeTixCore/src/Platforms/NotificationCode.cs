/*
 * Notification code values exceed int.MaxValue, so the enum needs a uint backing type.
 */
namespace dormeTix.Core.Platforms;

public enum NotificationCode : uint
{
    DTN_DATETIMECHANGE = 4294966537,
    DTN_FIRST = 4294966556,
    DTN_FIRST2 = 4294966543
}
