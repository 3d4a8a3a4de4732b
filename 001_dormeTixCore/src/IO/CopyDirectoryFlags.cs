using System;

namespace dormeTix.Core.IO
{
    /// <summary>
    /// Options for copying directories.
    /// </summary>
    [Flags]
    public enum CopyDirectoryFlags
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,

        /// <summary>
        /// Overwrite destinate files.
        /// </summary>
        OverWrite = 0x0001,

        /// <summary>
        /// Create hard links
        /// </summary>
        CreateHardlink = 0x0002,

        /// <summary>
        /// Delete destinate files after moving the destination directory.
        /// Replace if OverWrite flag was specified.
        /// </summary>
        AfterDeleting = 0x0004
    }
}
