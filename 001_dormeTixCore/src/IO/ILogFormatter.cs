using System;
using System.IO;

namespace dormeTix.Core.IO
{
    /// <summary>
    /// An interface provides formatter.
    /// </summary>
    public interface ILogFormatter
    {
        /// <summary>
        /// Format log text. The writer receives a formatted text.
        /// The text is a single line ended with a new line string.
        /// </summary>
        /// <param name="handler">The instance of the handler that requests formatting.</param>
        /// <param name="writer">The output that receives a formatted text.</param>
        /// <param name="logLevel">Log level.</param>
        /// <param name="dateTime">Log time.</param>
        /// <param name="threadId">Thread Id.</param>
        /// <param name="text">Log message</param>
        /// <param name="e">Log exception</param>
        void Format(LoggerHandlerBase handler, TextWriter writer, LogLevel logLevel, DateTime dateTime, int threadId,
                        string text, Exception e);
    }
}
