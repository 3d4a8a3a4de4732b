/*
 * Time units from coarsest to finest, with None at zero; below a second, each step is a tenth of
 * the one before.
 */
namespace dormeTix.Core.Types {
    public enum DateTimeUnit {
        None,
        Year,
        Month,
        Day,
        Hour,
        Minute,
        Second,
        Millisecond100,
        Millisecond10,
        Millisecond,
        Microsecond100,
        Microsecond10,
        Microsecond,
        Nanosecond100,
        Nanosecond10,
        Nanosecond,
    }
}
