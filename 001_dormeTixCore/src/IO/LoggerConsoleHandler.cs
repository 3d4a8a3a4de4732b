/*
 * Writes formatted log entries to the console, one per line, for entries at or above OutputLevel.
 * Initialize applies the handler's encoding to the console, and both Initialize and Print catch
 * all exceptions.
 */
using System;
using dormeTix.Core.Configurations;

namespace dormeTix.Core.IO;

/// <summary>コンソールにログを出力します。</summary>
public class LoggerConsoleHandler : LoggerHandlerBase
{
    /// <summary>ロックオブジェクトを取得します。</summary>
    private readonly object lockObject = new object();

    /// <summary>LoggerConsoleHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerConsoleHandler(LoggerHandlerConfigurationElement conf) : base(conf)
    {
    }

    /// <summary>LoggerConsoleHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerConsoleHandler(LogLevel level = LogLevel.Debug) : base()
    {
        // This constructor adopts the console's current encoding, so Initialize leaves the console
        // as it is. The configured constructor uses the base class encoding and may switch the
        // console.
        OutputEncoding = System.Console.OutputEncoding;
        OutputLevel = level;
    }

    /// <summary>ハンドラを初期化します。</summary>
    public override void Initialize()
    {
        try
        {
            var enc = OutputEncoding;
            if (System.Console.OutputEncoding != enc)
                System.Console.OutputEncoding = enc;
        }
        catch (Exception) { }
    }

    /// <summary>ログを出力します。</summary>
    /// <param name="logLevel">ログレベルを示します。</param>
    /// <param name="dateTime">ログを出力した日時。</param>
    /// <param name="threadId">ログを出力したスレッドを示す ID。</param>
    /// <param name="text">出力するテキスト。</param>
    /// <param name="e">出力する例外情報。</param>
    public override void Print(LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e)
    {
        try
        {
            if (logLevel >= OutputLevel)
            {
                // The lock keeps each formatted entry and its line break together when several
                // threads log through this handler.
                lock (lockObject)
                {
                    Formatter.Format(this, System.Console.Out, logLevel, dateTime, threadId, text, e);
                    System.Console.Out.WriteLine();
                }
            }
        }
        catch (Exception) { }
    }
}
