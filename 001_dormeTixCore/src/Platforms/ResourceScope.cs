/*
 * Plain scope values 1 to 5, not marked Flags, so never combined.
 */
namespace dormeTix.Core.Platforms;

public enum ResourceScope : int
{
    Connected = 1,
    GlobalNet = 2,
    Remembered = 3,
    Recent = 4,
    Context = 5
}
