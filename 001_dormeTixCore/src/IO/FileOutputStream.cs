/*
 * Writes to a temporary file in the target's directory and replaces the target only on Commit, so
 * an abandoned write leaves the target untouched. Commit closes the stream and moves the temporary
 * file over the target. Disposing without Commit deletes the temporary file instead. The
 * committing flag tells Dispose which case it is in.
 */
using dormeTix.Core.Properties;
using System;
using System.IO;

namespace dormeTix.Core.IO
{
    public class FileOutputStream : FileStream
    {
        private string fileName;
        private string tempFileName;
        private bool committing;

        public FileOutputStream(string path) : this(SetupFileName(path))
        { }

        /// <summary>
        /// Passing both names as one tuple lets SetupFileName run before the base constructor
        /// creates the temporary file.
        /// </summary>
        private FileOutputStream(
            (string fileName, string tempFileName) p
            ) : base(p.tempFileName, FileMode.Create, FileAccess.Write)
        {
            fileName = p.fileName;
            tempFileName = p.tempFileName;
        }

        private static (string fileName, string tempFileName) SetupFileName(string path)
        {
            var fileName = Path.GetFullPath(path);
            var tempFileName = FileSystem.GetTempFileName(FileSystem.GetDirectoryName(fileName), "tmp");
            return (fileName, tempFileName);
        }

        public bool Commit()
        {
            // fileName is null only after a successful Commit, so a second Commit returns false.
            if (fileName == null)
                return false;
            // A cleared temporary name with the target name still set means the stream was
            // disposed without Commit.
            if (tempFileName == null)
                throw new IOException(Resources.FileAlreadyClosed + ": " + fileName);
            try
            {
                // Close runs Dispose; the flag stops it from deleting the file about to be moved.
                committing = true;
                this.Close();
            }
            finally
            {
                committing = false;
            }
            // If Move throws, tempFileName stays set, so a later Dispose still deletes the
            // temporary file.
            FileSystem.Move(tempFileName, fileName, MoveFileFlags.ReplaceExisting);
            tempFileName = fileName = null;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
            }
            finally
            {
                if (!committing && tempFileName != null)
                {
                    try
                    {
                        // Failures here are swallowed, leaving tempFileName set.
                        FileSystem.Delete(tempFileName, FileOperationOption.None);
                        tempFileName = null;
                    }
                    catch (Exception)
                    { }
                }
            }
        }
    }
}
