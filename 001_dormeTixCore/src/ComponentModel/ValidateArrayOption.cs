using System;

namespace dormeTix.Core.ComponentModel
{
    /// <summary>
    /// Defines options when validate array value.
    /// </summary>
    [Flags]
    public enum ValidateArrayOption : int
    {
        /// <summary>
        /// no option.
        /// </summary>
        None,

        /// <summary>
        /// The item must be unique
        /// </summary>
        Unique = 0x01,

        /// <summary>
        /// Reject positive number. The maximum value must be 0
        /// </summary>
        RejectPositiveNumber = 0x02,

        /// <summary>
        /// Reject zero.
        /// </summary>
        RejectZero = 0x04,

        /// <summary>
        /// Reject Negative Number. The mimum value must be 0.
        /// </summary>
        RejectNegativeNumber = 0x08
    }
}
