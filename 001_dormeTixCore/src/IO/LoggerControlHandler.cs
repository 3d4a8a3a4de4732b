/*
 * Raises the OutputLog event for each entry at or above OutputLevel instead of writing anywhere.
 * At construction every instance registers itself by Id in a static table, and GetHandler looks it
 * up there; a later handler with the same Id replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using dormeTix.Core.Configurations;
using dormeTix.Core.Extensions;

namespace dormeTix.Core.IO;

/// <summary>ログにテキストを表示するハンドラです。</summary>
public class LoggerControlHandler : LoggerHandlerBase
{
    /// <summary>ID のデフォルト値を取得します。</summary>
    public const string DefaultId = "default";

    /// <summary>ID を取得します。</summary>
    public string Id { get; }

    /// <summary>
    /// ログが出力された際に発生するイベントです。
    /// </summary>
    public event EventHandler<OutputLogEventArgs> OutputLog;

    /// <summary>LoggerControlHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerControlHandler(LoggerHandlerConfigurationElement conf) : base(conf)
    {
        // The Id comes from the "id" key of the setting string, with DefaultId when the key is
        // absent.
        var dic = ParseParamString(conf.SettingString);
        Id = GetString(dic, "id", DefaultId);
        Add();
    }

    /// <summary>LoggerControlHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerControlHandler(string id, LogLevel level, ILogFormatter formatter = null) : base(string.Empty, level.ToString(), false, false, true, true, true, formatter)
    {
        // Handlers built in code never write begin/end lines, because the base constructor
        // receives outputBeginEnd false.
        Id = id;
        Add();
    }

    /// <summary>ハンドラのリストを取得します。</summary>
    private static Dictionary<string, LoggerControlHandler> Handlers { get; } = new();

    /// <summary>アイテムを一覧に追加します。</summary>
    private void Add()
    {
        // A null Id is stored under DefaultId, matching the key GetHandler uses for a null id.
        Handlers[Id ?? DefaultId] = this;
    }

    /// <summary>指定した ID のハンドラを取得します。</summary>
    public static LoggerControlHandler GetHandler(string id)
    {
        return Handlers?.GetValue(id ?? DefaultId);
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
            OnOutputLog(new OutputLogEventArgs(this, logLevel, dateTime, threadId, text, e));
    }

    /// <summary>
    /// ログが出力された際に発生するイベントを発生させます。
    /// </summary>
    /// <param name="e">イベントデータを格納している。</param>
    public virtual void OnOutputLog(OutputLogEventArgs e)
    {
        // The event is raised synchronously on the thread that called Logger.Print, so subscribers
        // run on that thread and the log call waits until they return.
        OutputLog?.Invoke(this, e);
    }
}
