/*
 * Byte-backed date precision levels, with None at zero as the default.
 */
namespace dormeTix.Core.Types {
    public enum ISO8601DatePrecision : byte {
        None,
        Year,
        Month,
        Day,
        Ordinal,
    }
}
