/*
 * Builds one Logger per configured logger element and hands them out by ID.
 */
using System.Collections.Generic;

using dormeTix.Core.Configurations;
using dormeTix.Core.Extensions;

namespace dormeTix.Core.IO;

/// <summary>Logger を生成するファクトリ クラスです。</summary>
public class LoggerFactory
{
    /// <summary>指定した名前のログ作成クラスを返します。</summary>
    /// <param name="name">ログ作成クラスの名前を指定します。</param>
    /// <returns>作成されたログ作成クラスのインスタンスを返します。</returns>
    public Logger this[string name]
    {
        // An unknown name yields null.
        get { return this.loggers.GetValue(name, null); }
    }

    /// <summary>ログ作成クラスを格納するリストを取得します。</summary>
    private readonly Dictionary<string, Logger> loggers;

    /// <summary>LoggerFactory を初期化します。</summary>
    public LoggerFactory(LoggerConfigurationSection confSection)
    {
        this.loggers = new Dictionary<string, Logger>();

        // A null section gives a factory with no loggers.
        if (confSection is not null)
        {
            foreach (LoggerConfigurationElement conf in confSection.Loggers)
            {
                // Dictionary.Add throws ArgumentException if two elements share an ID, so IDs must
                // be unique.
                this.loggers.Add(conf.ID, new Logger(conf));
            }
        }
    }

    /// <summary>LoggerFactoryから新しいインスタンスを生成します。</summary>
    /// <param name="confSection">ロガー設定のコレクション。</param>
    /// <returns>生成された新しいインスタンスを返します。</returns>
    public static LoggerFactory CreateFactory(LoggerConfigurationSection confSection)
    {
        return new LoggerFactory(confSection);
    }
}
