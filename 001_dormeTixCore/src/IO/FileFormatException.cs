/*
 * FormatException for files that fail to parse, optionally carrying the source Uri. Its message is
 * either a resource text or a resource format string filled with a file name or Uri.
 */
using dormeTix.Core.Properties;
using System;
using System.Runtime.Serialization;

namespace dormeTix.Core.IO
{
    [Serializable]
    public class FileFormatException : FormatException
    {
        public FileFormatException() : base(Resources.FileFormatException) { }

        public FileFormatException(Exception innerException) : base(Resources.FileFormatException, innerException) { }

        /// <summary>
        /// Uses the message as given, and SourceUri stays null.
        /// </summary>
        public FileFormatException(string message) : base(message) { }

        public FileFormatException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// A null Uri falls back to the generic message and is stored as null.
        /// </summary>
        public FileFormatException(Uri sourceUri)
            : base(sourceUri == null ? Resources.FileFormatException : string.Format(Resources.FileFormatExceptionWithFileName, sourceUri))
        {
            SourceUri = sourceUri;
        }

        public FileFormatException(Uri sourceUri, Exception innerException)
            : base(sourceUri == null ? Resources.FileFormatException : string.Format(Resources.FileFormatExceptionWithFileName, sourceUri), innerException)
        {
            SourceUri = sourceUri;
        }

        public Uri SourceUri { get; }

        /// <summary>
        /// The file name goes only into the message; SourceUri stays null. A null or empty name
        /// gives the generic message.
        /// </summary>
        public static FileFormatException FromFileName(string fileName) =>
            new FileFormatException(string.IsNullOrEmpty(fileName) ? Resources.FileFormatException : string.Format(Resources.FileFormatExceptionWithFileName, fileName));

        public static FileFormatException FromFileName(string fileName, Exception innerException) =>
            new FileFormatException(string.IsNullOrEmpty(fileName) ? Resources.FileFormatException : string.Format(Resources.FileFormatExceptionWithFileName, fileName), innerException);


        /// <summary>
        /// Reads SourceUri under the name GetObjectData writes it with, so both must use the same
        /// key.
        /// </summary>
        protected FileFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            SourceUri = (Uri)info.GetValue(nameof(SourceUri), typeof(Uri));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(SourceUri), SourceUri);
        }
    }
}
