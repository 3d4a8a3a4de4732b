using System;

namespace dormeTix.Core.IO
{
    /// <summary>
    /// Options of file operation through Windows API.
    /// </summary>
    [Flags]
    public enum MoveFileFlags : int
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,

        /// <summary>
        /// Overwrite an existing file.
        /// </summary>
        ReplaceExisting = 0x00000001,

        /// <summary>
        /// The bits 0x01 to 0x20 keep the MOVEFILE_ flag values of the Windows MoveFileEx function.
        /// </summary>
        CopyAllowed = 0x00000002,

        DelayUntilReboot = 0x00000004,

        WriteThrough = 0x00000008,

        /// <summary>
        /// Create hard link
        /// </summary>
        CreateHardlink = 0x00000010,

        /// <summary>
        /// NoVerifyCompletion shares its bit with FileOperationOption.NoVerifyCompletion.
        /// </summary>
        FailIfNotTrackable = 0x00000020,

        /// <summary>
        /// Don't verify file alike after copy or move
        /// </summary>
        NoVerifyCompletion = 0x40000000
    }
}
