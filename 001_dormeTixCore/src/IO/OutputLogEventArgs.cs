/*
 * Carries one log entry's data to event handlers, together with the LoggerControlHandler that
 * produced it.
 */
using System;
using System.IO;
using System.Text;

namespace dormeTix.Core.IO
{
  public class OutputLogEventArgs : EventArgs
  {
    public LoggerControlHandler Handler { get; }
    public LogLevel LogLevel { get; }
    public DateTime DateTime { get; }
    public int ThreadId { get; }
    public string Text { get; }
    public Exception Exception { get; }

    /// <summary>
    /// Built anew on each read by running the handler's Formatter over the stored fields into a
    /// StringBuilder. Repeated reads repeat the formatting, and Handler must not be null.
    /// </summary>
    public string FormattedText
    {
      get
      {
        var sb = new StringBuilder();

        Handler.Formatter.Format
        (
          Handler, new StringWriter(sb), LogLevel, DateTime, ThreadId, Text, Exception
        );

        return sb.ToString();
      }
    }

    public OutputLogEventArgs
    (
      LoggerControlHandler handler,
      LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e
    )
    {
      Handler = handler;
      LogLevel = logLevel;
      DateTime = dateTime;
      ThreadId = threadId;
      Text = text;
      Exception = e;
    }
  }
}
