/*
 * Formats one log entry onto a TextWriter as tab-separated parts. The handler's flags pick an
 * optional timestamp, thread ID and level, followed by the message and any exception.
 */
using System;
using System.IO;

namespace dormeTix.Core.IO
{
    public class DefaultLogFormatter : ILogFormatter
    {
        public static readonly char[] EolChars = { '\r', '\n' };

        public void Format(LoggerHandlerBase handler, TextWriter writer, LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e)
        {
            if (handler.OutputDateTime)
            {
                // Zero-padded year/month/day hour:minute:second.millisecond; seconds 5 with
                // milliseconds 7 print as 05.007.
                writer.Write(
                    "{0:0000}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}.{6:000}\t",
                    dateTime.Year,
                    dateTime.Month,
                    dateTime.Day,
                    dateTime.Hour,
                    dateTime.Minute,
                    dateTime.Second,
                    dateTime.Millisecond
                );
            }
            if (handler.OutputTID)
            {
                // Eight uppercase hex digits: thread 255 prints as (TID:000000FF).
                writer.Write("(TID:{0:X8})\t", threadId);
            }
            if (handler.OutputCategory)
            {
                writer.Write("{0}\t", logLevel);
            }
            // Trailing CR and LF are trimmed from text and exception output; no line break is
            // written here.
            text = text.TrimEnd(EolChars);
            writer.Write(text);
            if (e != null)
            {
                // The tab is skipped when text is empty, so the exception isn't preceded by a
                // stray separator.
                if (!string.IsNullOrEmpty(text))
                {
                    writer.Write('\t');
                }
                if (handler.OutputStackTrace)
                {
                    // Exception.ToString includes the type, message and stack trace; otherwise
                    // only Message is written.
                    var stack = e.ToString().TrimEnd(EolChars);
                    writer.Write(stack);
                }
                else
                {
                    var message = e.Message.TrimEnd(EolChars);
                    writer.Write(message);
                }
            }
        }

        /// <summary>
        /// Shared instance; the formatter keeps no per-instance state.
        /// </summary>
        public static readonly DefaultLogFormatter Default = new DefaultLogFormatter();
    }
}
