/*
 * Fans each log entry out to a list of handlers, with one timestamp and thread ID shared by all of
 * them for that call. Handlers come from configuration, from an explicit list, or from a single
 * file handler. Once they are initialized, MinLevel and MaxLevel are computed from their levels
 * and a start line is written to the handlers that want begin/end lines. Format, Sql and the
 * level-named methods all end in Print, which calls every handler. Dispose writes the end line and
 * then disposes the handlers that implement IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using dormeTix.Core.Configurations;
using dormeTix.Core.Extensions;

namespace dormeTix.Core.IO;

/// <summary>
/// ログを出力する機能を提供します。
/// </summary>
public sealed class Logger : ILoggerWritable, ILog, IDisposable
{
    /// <summary>初期化が完了したかどうかを取得します。</summary>
    private bool initialized;

    /// <summary>最後に出力したログファイル名を取得します。</summary>
    public string LatestFileName
    {
        // Returns the name from the first file handler that has already opened a file. It is null
        // when there is no such handler or nothing has been written yet.
        get
        {
            foreach (var logger in handlers)
                if (logger is LoggerFileHandler fileLogger && fileLogger.LatestFilename is { } result)
                    return result;
            return null;
        }
    }

    /// <summary>ログフォルダのパスを取得します。</summary>
    public string LogFolder
    {
        get
        {
            // Same search, taking the first file handler whose folder has been set by its
            // Initialize.
            foreach (var logger in handlers)
                if (logger is LoggerFileHandler fileLogger && fileLogger.BasePath is { } result)
                    return result;
            return null;
        }
    }

    /// <summary>ロガーの設定結果として、最小ログレベルを取得します。</summary>
    public LogLevel MinLevel { get; private set; } = LogLevel.Critical;

    /// <summary>ロガーの設定結果として、最大ログレベルを取得します。</summary>
    public LogLevel MaxLevel { get; private set; }

    /// <summary>ログ出力ライタのリストを取得します。</summary>
    private readonly List<LoggerHandlerBase> handlers = new();

    /// <summary>Loggerを初期化します。</summary>
    public Logger()
    {
        // Leaves the logger with no handlers and not initialized. Format and Sql then return at
        // once and Print has nothing to call; Dummy is built this way.
        initialized = false;
    }

    /// <summary>Loggerを初期化します。</summary>
    /// <param name="confElement">ロガー設定情報。</param>
    public Logger(LoggerConfigurationElement confElement)
    {
        // Each element names a handler type. A blank type, or one that cannot be created, is
        // skipped, so a bad entry drops that handler instead of failing the logger.
        foreach (LoggerHandlerConfigurationElement ch in confElement)
        {
            if (!string.IsNullOrWhiteSpace(ch.Type))
            {
                var handler = Utility.CreateInstanceNoThrow<LoggerHandlerBase>(ch.Type, ch);
                if (handler is not null)
                    handlers.Add(handler);
            }
        }
        // Handlers are initialized before the level range is computed and before the start line is
        // written, so file handlers already have their folder when that line arrives.
        foreach (var hdlr in handlers)
            hdlr.Initialize();

        SetupMinMaxLevel();

        // This constructor repeats the work of Initialize but sets the flag directly.
        initialized = true;
        OutputBeginEndLog("ログ出力開始...\n");
    }

    /// <summary>ログを初期化します。</summary>
    /// <param name="path">ログファイルを保存するディレクトリ。</param>
    /// <param name="fileNameFormat">ログファイル名のフォーマット。</param>
    /// <param name="purgeDays">ログを保存する日数。</param>
    public Logger(string path, string fileNameFormat, int purgeDays = -1)
    {
        // Wraps a single file handler, which resolves a relative path against the entry assembly's
        // folder.
        Initialize(
            new LoggerFileHandler(path, fileNameFormat, purgeDays)
            );
    }

    /// <summary>ロガーを初期化します。</summary>
    /// <param name="handlers">ハンドラの一覧。</param>
    public Logger(params LoggerHandlerBase[] handlers)
    {
        // A null array leaves the logger uninitialized, so a later Initialize call can still
        // supply the handlers.
        if (handlers is not null)
            Initialize(handlers);
    }

    /// <summary>ロガーを初期化します。</summary>
    /// <param name="handlers">ハンドラの一覧。</param>
    public void Initialize(params LoggerHandlerBase[] handlers)
    {
        // Only the first call has any effect; later calls add nothing, so all handlers must be
        // passed in one call.
        if (initialized)
            return;

        this.handlers.AddRange(handlers);
        foreach (var hdlr in this.handlers)
            hdlr.Initialize();

        SetupMinMaxLevel();

        initialized = true;
        OutputBeginEndLog("ログ出力開始...\n");
    }

    /// <summary>
    /// Starts from opposite ends, MinLevel at Critical and MaxLevel at Trace, then widens to each
    /// handler's OutputLevel. With no handlers the two keep those starting values.
    /// </summary>
    private void SetupMinMaxLevel()
    {
        MinLevel = LogLevel.Critical;
        MaxLevel = LogLevel.Trace;
        foreach (var hndl in handlers)
        {
            if (hndl.OutputLevel < MinLevel)
                MinLevel = hndl.OutputLevel;
            if (hndl.OutputLevel > MaxLevel)
                MaxLevel = hndl.OutputLevel;
        }
    }

    /// <summary>ログ レベルが有効かどうかを判断します。</summary>
    /// <param name="level">ログのメッセージ レベル。</param>
    /// <returns>指定した <paramref name="level"/> がログに含まれる場合は true、それ以外の場合は false。</returns>
    public bool IsTargetLevel(LogLevel level)
        => level >= MinLevel;

    /// <summary>ログの開始／終了を出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    private void OutputBeginEndLog(string text)
    {
        // Capturing one time and one thread ID means every handler records the same values for the
        // line.
        DateTime dt = DateTime.Now;
        int threadId = Thread.CurrentThread.ManagedThreadId;
        // Begin/end lines go out at Notice, so a handler whose own level check rejects Notice
        // drops them in its Print.
        foreach (var hndl in handlers)
            if (hndl.OutputBeginEnd)
                hndl.Print(LogLevel.Notice, dt, threadId, text, null);
    }

    /// <summary>ログを閉じます。</summary>
    public void Dispose()
    {
        // Written before the handlers are disposed, so the end line still reaches open files.
        OutputBeginEndLog("...ログ出力終了\n");

        foreach (var hndl in handlers)
        {
            if (hndl is IDisposable dis)
                dis.Dispose();
        }
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="logLevel">ログレベルを指定します。</param>
    /// <param name="e">例外情報を指定します。</param>
    /// <param name="text">出力するテキスト。</param>
    public void Print(LogLevel logLevel, Exception e, string text)
    {
        // Print does not check the initialized flag. An uninitialized logger has an empty handler
        // list, so nothing is written.
        DateTime dt = DateTime.Now;
        int threadId = Thread.CurrentThread.ManagedThreadId;
        foreach (var hndl in handlers)
            hndl.Print(logLevel, dt, threadId, text, e);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="logLevel">ログレベルを指定します。</param>
    /// <param name="e">例外情報を指定します。</param>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Format(LogLevel logLevel, Exception e, string fmt, params object[] args)
    {
        // Unlike Print, this returns early until the logger has been initialized.
        if (!initialized)
            return;
        string text;
        // A format string that does not fit its arguments does not throw. The entry is logged as
        // "Invalid Format: " followed by the format and the exception message.
        try { text = string.Format(fmt, args); }
        catch (Exception ex) { text = "Invalid Format: " + fmt + ": " + ex.Message; }

        Print(logLevel, e, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="logLevel">ログのレベルを指定してください。</param>
    /// <param name="text">出力するテキスト。</param>
    public void Print(LogLevel logLevel, string text)
    {
        Print(logLevel, null, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="logLevel">ログのレベルを指定してください。</param>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Format(LogLevel logLevel, string fmt, params object[] args)
    {
        Format(logLevel, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="e">出力する例外情報。</param>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Critical(Exception e, string fmt, params object[] args)
    {
        Format(LogLevel.Critical, e, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Critical(string fmt, params object[] args)
    {
        Format(LogLevel.Critical, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Error(string fmt, params object[] args)
    {
        Format(LogLevel.Error, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="e">出力する例外情報。</param>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Error(Exception e, string fmt, params object[] args)
    {
        Format(LogLevel.Error, e, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Warning(string fmt, params object[] args)
    {
        Format(LogLevel.Warning, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Notice(string fmt, params object[] args)
    {
        Format(LogLevel.Notice, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Info(string fmt, params object[] args)
    {
        Format(LogLevel.Info, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Debug(string fmt, params object[] args)
    {
        Format(LogLevel.Debug, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="fmt">出力するフォーマット。</param>
    /// <param name="args">引数。</param>
    public void Trace(string fmt, params object[] args)
    {
        Format(LogLevel.Trace, null, fmt, args);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="e">出力する例外情報。</param>
    public void Critical(Exception e)
    {
        Print(LogLevel.Critical, e, string.Empty);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="e">出力する例外情報。</param>
    /// <param name="text">出力するテキスト。</param>
    public void Critical(Exception e, string text)
    {
        Print(LogLevel.Critical, e, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    public void Critical(string text)
    {
        Print(LogLevel.Critical, null, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    public void Error(string text)
    {
        Print(LogLevel.Error, null, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="e">出力する例外情報。</param>
    public void Error(Exception e)
    {
        Print(LogLevel.Error, e, string.Empty);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="e">出力する例外情報。</param>
    /// <param name="text">出力するテキスト。</param>
    public void Error(Exception e, string text)
    {
        Print(LogLevel.Error, e, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    public void Warning(string text)
    {
        Print(LogLevel.Warning, null, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    public void Notice(string text)
    {
        Print(LogLevel.Notice, null, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    public void Info(string text)
    {
        Print(LogLevel.Info, null, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    public void Debug(string text)
    {
        Print(LogLevel.Debug, null, text);
    }

    /// <summary>ログにテキストを出力します。</summary>
    /// <param name="text">出力するテキスト。</param>
    public void Trace(string text)
    {
        Print(LogLevel.Trace, null, text);
    }

    /// <summary>ログにSQL文を出力します。</summary>
    public void Sql(string connection, string sql, string info)
    {
        if (!initialized)
            return;
        // Builds "connection: info: sql", leaving out the connection part when it is null. A null
        // info or sql is treated as empty, and both are passed through
        // StringExtension.LineFeedToCarriageReturn before being logged at LogLevel.Sql.
        var sb = new System.Text.StringBuilder();
        if (connection is not null)
        {
            sb.Append(connection);
            sb.Append(": ");
        }
        StringExtension.LineFeedToCarriageReturn(sb, info ?? string.Empty);
        sb.Append(": ");
        StringExtension.LineFeedToCarriageReturn(sb, sql ?? string.Empty);
        Print(LogLevel.Sql, null, sb.ToString());
    }

    /// <summary>ログファイルを格納するフォルダを開きます。</summary>
    /// <returns>ログフォルダを開けた場合は true、そうでない場合は false を返します。</returns>
    public bool OpenLogFolder()
    {
        // Uses the most recently opened log file; without one, nothing is started and the result
        // is false.
        var logFileName = this.LatestFileName;
        if (!string.IsNullOrEmpty(logFileName))
        {
            try
            {
                // "/select," makes explorer.exe open the folder with that file selected, and any
                // failure to start is caught and returned as false. Disposing the Process object
                // releases only the handle, not the started process.
                using var p = Process.Start("explorer.exe", "/select,\"" + logFileName + "\"");
                return true;
            }
            catch { }
        }
        return false;
    }

    /// <summary>ダミーのLogger。</summary>
    public static readonly ILoggerWritable Dummy = new Logger();
}
