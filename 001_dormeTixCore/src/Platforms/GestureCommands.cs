namespace dormeTix.Core.Platforms;

/// <summary>
/// The GID_ gesture identifiers (GESTURECONFIG.dwID).
/// </summary>
public enum GestureCommands
{
    GID_BEGIN = 1,
    GID_END = 2,
    GID_ZOOM = 3,
    GID_PAN = 4,
    GID_ROTATE = 5,
    GID_TWOFINGERTAP = 6,
    GID_PRESSANDTAP = 7,
    GID_ROLLOVER = GID_PRESSANDTAP
}
