using System.Diagnostics.CodeAnalysis;



namespace dormeTix.Core.ComponentModel
{
    /// <summary>
    /// kind of file name dialog
    /// </summary>
    public enum FileNameDialogMode
    {
        /// <summary>
        /// open file dialog
        /// </summary>
        Open,
        /// <summary>
        /// save file dialog
        /// </summary>
        Save,
        /// <summary>
        /// folder browser dialog
        /// </summary>
        Folder
    }
}
