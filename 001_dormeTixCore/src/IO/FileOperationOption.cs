using System;

namespace dormeTix.Core.IO
{
    /// <summary>
    /// Options of file operation through Windows API.
    /// </summary>
    [Flags]
    public enum FileOperationOption : int
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,

        /// <summary>
        /// Don't verify file alike after copy or move
        /// </summary>
        NoVerifyCompletion = 0x40000000
    }
}
