/*
 * Base class for log handlers, holding the output options that every handler shares. The options
 * are filled either from a configuration element or from explicit values. Configuration arrives as
 * a "key=value;key=value" setting string; ParseParamString turns it into a dictionary that this
 * class and derived constructors read with GetString, GetInt and GetBool. Logger calls Print for
 * every entry, so each derived Print applies OutputLevel itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using dormeTix.Core.Configurations;
using dormeTix.Core.Extensions;
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;
using dormeTix.Core.Values;

namespace dormeTix.Core.IO;

/// <summary>ログ出力を担当する抽象クラスです。</summary>
public abstract class LoggerHandlerBase
{
    /// <summary>
    /// Separator arrays passed to the Split calls in ParseParamString.
    /// </summary>
    private static readonly char[] SemicolonChars = { ';' };
    private static readonly char[] EqualChars = { '=' };

    /// <summary>ログの出力形式を定義するインターフェイス実装を取得／設定します。</summary>
    public ILogFormatter Formatter
    {
        get { return _logFormatter; }
        // Assigning null restores DefaultLogFormatter.Default, so Formatter is never null when
        // Print uses it.
        [param: AllowNull]
        set { _logFormatter = value ?? DefaultLogFormatter.Default; }
    }

    private ILogFormatter _logFormatter = DefaultLogFormatter.Default;

    /// <summary>ログ内のエンコードを取得／設定します。</summary>
    public System.Text.Encoding OutputEncoding { get; protected set; } = EncodingHelper.Default;

    /// <summary>ログに日時を出力するかどうかを取得ます。</summary>
    public bool OutputDateTime { get; protected set; } = true;

    /// <summary>ログにスレッドIDを出力するかどうかを取得ます。</summary>
    public bool OutputTID { get; protected set; } = true;

    /// <summary>ログにカテゴリを出力するかどうかを取得ます。</summary>
    public bool OutputCategory { get; protected set; } = true;

    /// <summary>例外的なログに関する擬似スタック トレース情報を出力するかどうかを取得ます。</summary>
    public bool OutputStackTrace { get; protected set; } = true;

    /// <summary>ログの開始／終了について記述するかどうかを取得します。</summary>
    public bool OutputBeginEnd { get; protected set; } = true;

    /// <summary>出力するログのレベルを取得／設定します。</summary>
    public LogLevel OutputLevel { get; protected set; } = LogLevel.Debug;

    /// <summary>LoggerHandlerBase クラスの新しいインスタンスを初期化します。</summary>
    protected LoggerHandlerBase()
    {
    }

    /// <summary>LoggerHandlerBase クラスの新しいインスタンスを初期化します。</summary>
    protected LoggerHandlerBase(LoggerHandlerConfigurationElement conf)
    {
        // Reads "encoding", "level", "outBeginEnd", "outDateTime", "outTID", "outCategory" and
        // "outStackTrace"; missing flags default to true. A formatter type name that cannot be
        // created gives null, which the Formatter setter turns into the default formatter.
        var dic = ParseParamString(conf.SettingString);
        ILogFormatter formatter = null;
        if (!string.IsNullOrWhiteSpace(conf.Formatter))
            formatter = Utility.CreateInstanceNoThrow<ILogFormatter>(conf.Formatter);

        Initialize(
            GetString(dic, "encoding", string.Empty),
            GetString(dic, "level", string.Empty),
            GetBool(dic, "outBeginEnd", true),
            GetBool(dic, "outDateTime", OutputDateTime),
            GetBool(dic, "outTID", OutputTID),
            GetBool(dic, "outCategory", OutputCategory),
            GetBool(dic, "outStackTrace", OutputStackTrace),
            formatter
            );
    }

    /// <summary>LoggerHandlerBase クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="encodingText">ログ内のエンコードを示すテキスト。</param>
    /// <param name="levelText">ログ レベルを示すテキスト。</param>
    /// <param name="outputBeginEnd">ログの開始／終了について記述するかどうかを示す値。</param>
    /// <param name="outputDateTime">ログに日時を出力するかどうかを示す値。</param>
    /// <param name="outputTID">ログにスレッドIDを出力するかどうかを示す値。</param>
    /// <param name="outputCategory">ログにカテゴリを出力するかどうかを示す値。</param>
    /// <param name="outputStackTrace">例外的なログに関する擬似スタック トレース情報を出力するかどうかを示す値。</param>
    /// <param name="formatter">フォーマッタを示す値。</param>
    protected LoggerHandlerBase(string encodingText, string levelText, bool outputBeginEnd, bool outputDateTime, bool outputTID, bool outputCategory, bool outputStackTrace, ILogFormatter formatter)
    {
        // Handlers built in code pass level.ToString(), which Enum.TryParse turns back into the
        // same level.
        Initialize(encodingText, levelText, outputBeginEnd, outputDateTime, outputTID, outputCategory, outputStackTrace, formatter);
    }

    /// <summary>指定したパラメータを使用して、LoggerHandlerBase クラスを初期化します。</summary>
    /// <param name="encodingText">ログ内のエンコードを示すテキスト。</param>
    /// <param name="levelText">ログ レベルを示すテキスト。</param>
    /// <param name="outputBeginEnd">ログの開始／終了について記述するかどうかを示す値。</param>
    /// <param name="outputDateTime">ログに日時を出力するかどうかを示す値。</param>
    /// <param name="outputTID">ログにスレッドIDを出力するかどうかを示す値。</param>
    /// <param name="outputCategory">ログにカテゴリを出力するかどうかを示す値。</param>
    /// <param name="outputStackTrace">例外的なログに関する擬似スタック トレース情報を出力するかどうかを示す値。</param>
    /// <param name="formatter">フォーマッタを示す値。</param>
    private void Initialize(string encodingText, string levelText, bool outputBeginEnd, bool outputDateTime, bool outputTID, bool outputCategory, bool outputStackTrace, ILogFormatter formatter)
    {
        // Empty encoding or level text keeps the current value. Enum.TryParse here is
        // case-sensitive and also accepts numeric text; unparseable level text leaves OutputLevel
        // unchanged.
        if (!string.IsNullOrEmpty(encodingText))
            OutputEncoding = EncodingHelper.GetEncoding(encodingText);
        if (!string.IsNullOrEmpty(levelText) && Enum.TryParse(levelText, out LogLevel level))
            OutputLevel = level;

        OutputBeginEnd = outputBeginEnd;
        OutputDateTime = outputDateTime;
        OutputTID = outputTID;
        OutputCategory = outputCategory;
        OutputStackTrace = outputStackTrace;
        Formatter = formatter;
    }

    /// <summary>ハンドラを初期化します。</summary>
    public abstract void Initialize();

    /// <summary>ログを出力します。</summary>
    /// <param name="logLevel">ログレベルを示します。</param>
    /// <param name="dateTime">ログを出力した日時。</param>
    /// <param name="threadId">ログを出力したスレッドを示す ID。</param>
    /// <param name="text">出力するテキスト。</param>
    /// <param name="e">出力する例外情報。</param>
    public abstract void Print(LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e);

    /// <summary>セミコロン（；）で区切られた各文字列を、等号（＝）の左右の文字列と見なして解析し、ディクショナリへ変換します。</summary>
    /// <param name="str">解析対象の文字列。</param>
    /// <returns>解析したディクショナリを返します。</returns>
    protected static Dictionary<string, string> ParseParamString(string str)
    {
        // For example, "file=app.log; level = Error" gives file → app.log and level → Error after
        // trimming. A null string throws NullReferenceException at Split.
        var dic = new Dictionary<string, string>();
        foreach (var item in str.Split(SemicolonChars, StringSplitOptions.RemoveEmptyEntries))
        {
            // Each item must split into exactly two non-empty parts, so "a=b=c" or "a=" throws
            // ConfigurationErrorsException. "a==b" is read as a=b because empty parts are dropped.
            string[] spt = item.Split(EqualChars, StringSplitOptions.RemoveEmptyEntries);
            if (spt.Length != 2)
                throw new System.Configuration.ConfigurationErrorsException(string.Format(Resources.TextParseFailed, str));

            for (int i = 0; i < spt.Length; i++)
                spt[i] = spt[i].Trim();

            // A key made only of spaces is empty after trimming and also throws. A duplicate key
            // makes Dictionary.Add throw ArgumentException, and keys are matched case-sensitively.
            if (string.IsNullOrEmpty(spt[0]))
                throw new System.Configuration.ConfigurationErrorsException(string.Format(Resources.TextParseFailed, str));
            dic.Add(spt[0], spt[1]);
        }
        return dic;
    }

    /// <summary>
    /// 指定したキーに対応する値を取得します。キーに対応する値が存在しない場合は、既定値を返します。
    /// </summary>
    [return: NotNullIfNotNull("def")]
    protected static string GetString(Dictionary<string, string> dic, string name, string def)
    {
        return dic.GetValue(name, def);
    }

    /// <summary>
    /// 指定したキーに対応する値を32ビット符号付き整数に変換し取得します。
    /// キーに対応する値が存在しない場合、あるいは、変換に失敗したの場合は、既定値を返します。
    /// </summary>
    protected static int GetInt(Dictionary<string, string> dic, string name, int def)
    {
        // A missing key passes null to ValueUtility.ToInt, which falls back to def as this
        // method's contract states.
        var s = dic.GetValue(name, null);
        return ValueUtility.ToInt(s, def);
    }

    /// <summary>
    /// 指定したキーに対応する値をブール値に変換し取得します。
    /// キーに対応する値が存在しない場合、あるいは、変換に失敗したの場合は、既定値を返します。
    /// </summary>
    protected static bool GetBool(Dictionary<string, string> dic, string name, bool def)
    {
        var s = dic.GetValue(name, null);
        return ValueUtility.ToBool(s, def);
    }
}
