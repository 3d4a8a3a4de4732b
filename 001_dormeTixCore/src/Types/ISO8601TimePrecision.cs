/*
 * Byte-backed time precision levels from coarse to fine, with None at zero.
 */
namespace dormeTix.Core.Types {
    public enum ISO8601TimePrecision : byte {
        None,
        Hour,
        Minute,
        Second,
    }
}
