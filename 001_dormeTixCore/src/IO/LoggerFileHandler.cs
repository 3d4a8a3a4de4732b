/*
 * Writes log entries to files in one folder. A new file is opened whenever the entry's time,
 * truncated to the finest date unit in the file name pattern, changes. The pattern setter works
 * out that unit and whether old files can be purged, and Initialize fixes the folder. GetWriter
 * then opens or reuses the file and purges at most once per calendar date, while Print runs this
 * under one lock. Purge finds old files by parsing their names back through GlobHelper.TryParse
 * with the same pattern.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using dormeTix.Core.Configurations;
using dormeTix.Core.Extensions;
using dormeTix.Core.Properties;
using dormeTix.Core.Types;
using dormeTix.Core.Utilities;

using static dormeTix.Core.IO.FileSystem;

namespace dormeTix.Core.IO;

/// <summary>ログをファイルに書き込みます。</summary>
public sealed class LoggerFileHandler : LoggerHandlerBase, IDisposable
{
    /// <summary>ログファイル名のパターンを保持します。</summary>
    private string _fileNamePattern = string.Empty;

    /// <summary>初期化が完了したかどうかを保持します。</summary>
    private bool initialized;

    /// <summary>設定から取得したパスを取得します。</summary>
    private readonly string settingPath = "./";

    /// <summary>ログの削除日数を取得します。</summary>
    private int nDays = -1;

    /// <summary>最後に書き込んだ日時を取得します。</summary>
    private DateTime lastWriteDateTime = DateTime.MinValue;

    /// <summary>最後に削除処理を行った日時を取得します。</summary>
    private DateTime lastDeleteDate = DateTime.MinValue;

    /// <summary>TextWriter を取得します。</summary>
    private StreamWriter writer;

    /// <summary>ロックオブジェクトを提供します。</summary>
    private readonly object lockObject = new object();

    /// <summary>Dispose が呼び出されているかどうかを示すフラグです。</summary>
    private bool disposed;

    /// <summary>
    /// Finest date unit found in the pattern; each entry's time is truncated to it to choose the
    /// file.
    /// </summary>
    private DateTimeUnit _fileNamePatternUnit;
    /// <summary>
    /// True only when the pattern's units run without gaps from Year down to at least Day and the
    /// pattern names no subfolder, so file names can be parsed back into a time.
    /// </summary>
    private bool _isPurgeablePattern;

    /// <summary>初期化が完了したかどうかを取得します。</summary>
    [MemberNotNullWhen(true, nameof(BasePath))]
    public bool IsInitialized => initialized;

    /// <summary>ログファイルを作成するディレクトリへのパスを取得します。</summary>
    public string BasePath { get; private set; }

    /// <summary>ログファイル名のパターンを取得します。</summary>
    public string FileNamePattern
    {
        private set
        {
            // A blank pattern throws. The configured constructor passes the current empty value as
            // the default, so a missing "file" key throws here.
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException(Resources.ArgumentEmptyFileName);

            _fileNamePattern = value.Trim();

            _fileNamePatternUnit = DateTimeUnit.None;
            if (_fileNamePattern is null)
            {
                _isPurgeablePattern = false;
                return;
            }
            // Walks the unit bits upward from Year in enum order. The last bit found set becomes
            // the file unit, and any unset bit met before the bits run out clears purgeability.
            // For example, year, month and day give Day and purgeable, while year and day alone
            // give Day but not purgeable, since month is missing.
            var dateTimeUnits = GlobHelper.GetDateTimeUnits(_fileNamePattern);
            _isPurgeablePattern = true;
            var dt = DateTimeUnit.Year;
            while (dateTimeUnits != 0)
            {
                var u = 1 << (int)dt;
                if ((dateTimeUnits & u) != 0)
                    _fileNamePatternUnit = dt;
                else
                    _isPurgeablePattern = false;
                dateTimeUnits &= ~u;
                dt++;
            }
            // Purging is also off when the finest unit is coarser than Day or the pattern contains
            // a path separator, since Purge lists only the files directly in BasePath.
            if (_fileNamePatternUnit == DateTimeUnit.None || _fileNamePatternUnit < DateTimeUnit.Day || PathName.FindSepChar(_fileNamePattern) >= 0)
                _isPurgeablePattern = false;
        }
        get { return this._fileNamePattern; }
    }

    /// <summary>ログの削除を行う際の日数を取得／設定します。</summary>
    public int PurgeDays
    {
        set
        {
            // Zero or a negative value turns purging off as -1. Resetting lastDeleteDate makes the
            // next write purge with the new value.
            this.nDays = value > 0 ? value : -1;
            this.lastDeleteDate = DateTime.MinValue;
        }
        get { return this.nDays; }
    }

    /// <summary>確定したログファイル名を取得します。</summary>
    public string LatestFilename { get; private set; }

    /// <summary>LoggerFileHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerFileHandler(LoggerHandlerConfigurationElement conf) : base(conf)
    {
        var dic = ParseParamString(conf.SettingString);
        FileNamePattern = GetString(dic, "file", FileNamePattern);

        var path = GetString(dic, "path", "./");
        // The keys read are "file", "path" and "purgeDays". "path" defaults to "./", and
        // placeholders in it are resolved through Preferences.Preference.EnvironmentResolver.
        PurgeDays = GetInt(dic, "purgeDays", PurgeDays);

        path = StringUtility.SubstituteParameters(path, p => Preferences.Preference.EnvironmentResolver(p));
        // A relative path is resolved against the folder of the configuration file. Mono records
        // no Source for an element, so the application's configuration file is taken there.
        var source = conf.ElementInformation.Source;
        if (string.IsNullOrEmpty(source))
            source = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        settingPath = GetPath(GetDirectoryName(source), path);
    }

    /// <summary>LoggerFileHandler クラスの新しいインスタンスを初期化します。</summary>
    public LoggerFileHandler(string path, string fileNamePattern, int purgeDays = -1, ILogFormatter formatter = null)
    {
        FileNamePattern = fileNamePattern;
        PurgeDays = purgeDays;
        Formatter = formatter;

        path = StringUtility.SubstituteParameters(path, p => Preferences.Preference.EnvironmentResolver(p));
        // A relative path is taken against the entry assembly's folder, or the AppDomain base
        // directory when there is no entry assembly, or "." as a last resort.
        string firstPath = System.Reflection.Assembly.GetEntryAssembly() is { } a ?
            GetDirectoryName(a.Location) :
            AppDomain.CurrentDomain.BaseDirectory ?? ".";
        settingPath = GetPath(firstPath, path);
    }

    /// <summary>
    /// Combines only when a base is known and the setting is relative; an absolute setting is used
    /// as it is.
    /// </summary>
    private static string GetPath(string basePath, string settingPath)
        => basePath is not null && !IsAbsolute(settingPath) ?
        Path.Combine(basePath, settingPath) :
        settingPath;

    /// <summary>ハンドラを初期化します。</summary>
    public override void Initialize()
    {
        // The trailing separator lets GetWriter build file paths by plain concatenation of
        // BasePath and the formatted name.
        string path = AppendSepChar(settingPath, Path.DirectorySeparatorChar);

        // If the folder is missing and cannot be created, the handler stays uninitialized and
        // Print writes nothing.
        if (!Exists(path) && !CreateDirectoryQuietly(path))
            return;

        // Only a changed folder resets state. The open writer is closed so the next entry opens a
        // file under the new folder, and purging runs again.
        if (BasePath != path)
        {
            this.BasePath = path;
            lastDeleteDate = DateTime.MinValue;
            lastWriteDateTime = DateTime.MinValue;
            initialized = true;

            CloseWriter();
        }
    }

    /// <summary>
    /// Errors on close are ignored and the field is cleared either way, so GetWriter opens a fresh
    /// writer next time.
    /// </summary>
    private void CloseWriter()
    {
        if (writer is not null)
        {
            try
            {
                this.writer.Close();
            }
            catch (Exception) { }
            writer = null;
        }
    }

    /// <summary>このインスタンスによって使用されているすべてのリソースを解放します。</summary>
    public void Dispose()
    {
        // Under the lock, so a Print in progress finishes first and no later Print reopens a file.
        lock (this.lockObject)
        {
            if (!this.disposed)
            {
                disposed = true;
            }

            CloseWriter();
        }
    }

    private StreamWriter GetWriter(DateTime dateTime)
    {
        try
        {
            if (!IsInitialized || disposed)
                return null;
    
            // For example, with Day as the unit, entries at 23:59 and 00:01 truncate to different
            // days. The second entry closes the first file and opens one named from its own day.
            var dt = dateTime.Truncate(this._fileNamePatternUnit);
            if (this.writer is null || dt != lastWriteDateTime)
            {
                // The formatted name may contain folders, hence CreateDirectory. The file is
                // opened for appending, so a restart within the same period continues the same
                // file.
                var pathname = BasePath + GlobHelper.Format(_fileNamePattern, dt);
                CloseWriter();
                Directory.CreateDirectory(GetDirectoryName(pathname));
                this.LatestFilename = pathname;
                writer = new StreamWriter(pathname, true, OutputEncoding);
                this.lastWriteDateTime = dt;
            }
            // Purging runs at most once per calendar date, on the first write of that date.
            if (nDays > 0)
            {
                var date = dateTime.Date;
                if (date != lastDeleteDate)
                {
                    this.Purge(date, nDays);
                    lastDeleteDate = date;
                }
            }
            return this.writer;
        }
        catch (Exception)
        {
            // Any failure drops the entry by returning null. If the failure happened while opening
            // a file, lastWriteDateTime is unchanged and the writer is null, so the next entry
            // tries again.
            return null;
        }
    }

    /// <summary>ログを出力します。</summary>
    /// <param name="logLevel">ログレベルを示します。</param>
    /// <param name="dateTime">ログを出力した日時。</param>
    /// <param name="threadId">ログを出力したスレッドを示す ID。</param>
    /// <param name="text">出力するテキスト。</param>
    /// <param name="e">出力する例外情報。</param>
    public override void Print(LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e)
    {
        // Checked before taking the lock, so an uninitialized handler returns at once.
        if (!IsInitialized)
            return;
        try
        {
            if (logLevel >= OutputLevel)
            {
                lock (this.lockObject)
                {
                    // The file is opened, written and flushed under one lock, so entries from
                    // several threads stay whole. Each entry is flushed so the file holds it at
                    // once.
                    var w = GetWriter(dateTime);
                    if (w == null)
                        return;
                    Formatter.Format(this, w, logLevel, dateTime, threadId, text, e);
                    w.WriteLine();
                    w.Flush();
                }
            }
        }
        catch (Exception) { }
    }

    /// <summary>指定した日から一定の日数を経過したログ ファイルを削除します。</summary>
    /// <param name="date">基準となる日付。</param>
    /// <param name="ndays">経過日数。</param>
    private bool Purge(DateTime date, int ndays)
    {
        // Returns false only before initialization. A disabled or non-purgeable setup returns true
        // without deleting anything.
        if (!IsInitialized)
            return false;
        if (ndays <= 0 || !_isPurgeablePattern)
            return true;
        try
        {
            var fmt = this.FileNamePattern;
            // For example, ndays 7 sets the limit to midnight seven days before date. A file is
            // deleted when its name parses with the pattern to a DateTimeInfo below that limit;
            // names that do not fit the pattern are kept.
            var limit = date.Date.Subtract(new TimeSpan(ndays, 0, 0, 0));
            var limitdi = new DateTimeInfo(limit);

            var di = new DirectoryInfo(BasePath);
            foreach (var e in di.GetFiles("*"))
            {
                if ((e.Attributes & FileAttributes.Directory) != 0)
                    continue;
                if (GlobHelper.TryParse(fmt, e.Name, out var fdi) && fdi < limitdi)
                {
                    try
                    {
                        // A file that cannot be deleted is skipped, and the scan goes on with the
                        // rest.
                        e.Delete();
                    }
                    catch (Exception) { }
                }
            }
        }
        catch { }
        return true;
    }

    /// <summary>ログ出力先ディレクトリの古いファイルを、指定したログ保存日数に応じて削除します。</summary>
    public bool Purge(int ndays)
    {
        // Uses the current local time as the reference date.
        return Purge(DateTime.Now, ndays);
    }
}
