/*
 * Writes log entries at or above OutputLevel to the Windows event log under a configured log and
 * source. Each entry is first formatted into a string, then written with an entry type chosen from
 * its level.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using dormeTix.Core.Configurations;

namespace dormeTix.Core.IO;

/// <summary>ログにテキストを表示するハンドラです。</summary>
public class LoggerEventHandler : LoggerHandlerBase
{
    /// <summary>ソース名を保持します。</summary>
    private readonly string source;

    /// <summary>ログ名を保持します。</summary>
    private readonly string log;

    /// <summary>LoggerEventHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerEventHandler(LoggerHandlerConfigurationElement conf) : base(conf)
    {
        var dic = ParseParamString(conf.SettingString);
        // The log defaults to "Application" and the source to an empty string.
        log = GetString(dic, "log", "Application");
        source = GetString(dic, "source", "");

        // Overrides the base default, so begin/end lines stay off unless "outBeginEnd" is set
        // explicitly.
        OutputBeginEnd = GetBool(dic, "outBeginEnd", false);
    }

    /// <summary>LoggerEventHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerEventHandler(string logName, string eventSource, LogLevel level, ILogFormatter formatter = null) : base(string.Empty, level.ToString(), false, false, true, true, true, formatter)
    {
        log = logName;
        source = eventSource;
    }

    /// <summary>ハンドラを初期化します。</summary>
    public override void Initialize()
    {
    }

    /// <summary>ログを出力します。</summary>
    /// <param name="logLevel">ログレベルを示します。</param>
    /// <param name="dateTime">ログを出力した日時。</param>
    /// <param name="threadId">ログを出力したスレッドを示す ID。</param>
    /// <param name="text">出力するテキスト。</param>
    /// <param name="e">出力する例外情報。</param>
    public override void Print(LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e)
    {
        if (logLevel >= OutputLevel)
        {
            var sb = new StringBuilder();
            var sw = new StringWriter(sb);

            Formatter.Format(this, sw, logLevel, dateTime, threadId, text, e);

            // A new EventLog object is opened and disposed for every entry. No exception is caught
            // here, so a failed write reaches the caller of Logger.Print.
            using var evlog = new EventLog() { Source = source, Log = log };
            // Critical maps to Error, Warning to Warning, and every other level to Information.
            var typ = logLevel switch
            {
                LogLevel.Warning => EventLogEntryType.Warning,
                LogLevel.Error => EventLogEntryType.Error,
                LogLevel.Critical => EventLogEntryType.Error,
                _ => EventLogEntryType.Information,
            };
            evlog.WriteEntry(sb.ToString(), typ);
        }
    }
}
