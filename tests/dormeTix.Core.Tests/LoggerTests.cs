/*
 * Exercises the logging stack from configuration to disk. A logger built from a config section
 * sends each entry to a dated file handler and to a control handler. A file handler used directly
 * starts a new file when its time pattern changes, and it purges old files that match its pattern.
 * The glob helper's format and parse round trip is also checked, since file names and purging
 * depend on it. Each test gets its own temporary directory, created in the constructor and deleted
 * in Dispose.
 */
using System.IO;
using dormeTix.Core.IO;
using dormeTix.Core.Preferences;

using Xunit;

namespace dormeTix.Core.Tests;

public sealed class LoggerTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public LoggerTests() => Directory.CreateDirectory(dir);

    public void Dispose() => Directory.Delete(dir, true);

    [Fact]
    public void AppLogFromTheLoggerSectionWritesTheDatedFile()
    {
        // The settingString refers to $(LoggerTestsRoot), so the variable must be registered
        // before the section is turned into loggers.
        Preference.AddEnvironmentVariables("LoggerTestsRoot", dir);
        var section = TestConfig.LoadLoggerSection(
            """
            <logger id="appLog">
              <handler type="dormeTix.Core.IO.LoggerFileHandler"
                       settingString="path=$(LoggerTestsRoot)/logs; file=app_%y%m%d.log; purgeDays=30; level=Info; encoding=utf-8" />
              <handler type="dormeTix.Core.IO.LoggerControlHandler" settingString="id=LoggerTests; level=Error" />
            </logger>
            """);
        var factory = LoggerFactory.CreateFactory(section);
        // A logger id that is absent from the section gives null rather than an exception.
        Assert.Null(factory["other"]);
        var log = factory["appLog"];
        var shown = new List<string>();
        LoggerControlHandler.GetHandler("LoggerTests").OutputLog += (_, e) => shown.Add(e.Text);
        // Debug is below the file handler's Info level and the control handler's Error level, so
        // this entry appears nowhere.
        log.Debug("hidden");
        log.Warning("shown {0}", "ログ");
        log.Error("failed");
        log.Dispose();

        var file = Path.Combine(dir, "logs", GlobHelper.Format("app_%y%m%d.log", DateTime.Now));
        Assert.Equal(file, log.LatestFileName);
        var lines = File.ReadAllLines(file);
        Assert.Equal(4, lines.Length);
        Assert.EndsWith("\tWarning\tshown ログ", lines[1]);
        Assert.DoesNotContain(lines, l => l.Contains("hidden"));
        // The control handler passes on only what reaches its own level.
        Assert.Equal(new[] { "failed" }, shown);
    }

    [Fact]
    public void ANewFileStartsWhenThePatternUnitChanges()
    {
        var handler = new LoggerFileHandler(dir, "r_%y%m%d%H.log");
        handler.Initialize();
        // 10:15 and 10:55 share hour 10 and both go to r_2024051710.log; 11:15 opens
        // r_2024051711.log.
        var t = new DateTime(2024, 5, 17, 10, 15, 0);
        handler.Print(LogLevel.Info, t, 1, "a", null);
        handler.Print(LogLevel.Info, t.AddMinutes(40), 1, "b", null);
        handler.Print(LogLevel.Info, t.AddHours(1), 1, "c", null);
        handler.Dispose();

        Assert.Equal(new[] { "r_2024051710.log", "r_2024051711.log" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(2, File.ReadAllLines(Path.Combine(dir, "r_2024051710.log")).Length);
        Assert.EndsWith("\tc", File.ReadAllText(Path.Combine(dir, "r_2024051711.log")).TrimEnd());
    }

    [Fact]
    public void PurgeRemovesOnlyFilesOlderThanPurgeDays()
    {
        var today = DateTime.Today;
        string Name(string pattern, int daysAgo) => GlobHelper.Format(pattern, today.AddDays(-daysAgo));
        var old = Name("p_%y%m%d.log", 8);
        // With purgeDays 7, the files dated 7 and 3 days ago stay and the 8-day-old one goes.
        // Names that don't match p_%y%m%d.log, including files of the q_ pattern, are left alone.
        var kept = new[] { Name("p_%y%m%d.log", 7), Name("p_%y%m%d.log", 3), "p_old.log", "notes.txt", Name("q_%y_%d.log", 40) };
        foreach (var name in kept.Append(old))
            File.WriteAllText(Path.Combine(dir, name), "");

        var handler = new LoggerFileHandler(dir, "p_%y%m%d.log", 7);
        handler.Initialize();
        handler.Print(LogLevel.Info, DateTime.Now, 1, "x", null);
        handler.Dispose();
        // A pattern without the month cannot be ordered by date, so it is never purged.
        var unordered = new LoggerFileHandler(dir, "q_%y_%d.log");
        unordered.Initialize();
        Assert.True(unordered.Purge(7));

        Assert.False(File.Exists(Path.Combine(dir, old)));
        Assert.All(kept, name => Assert.True(File.Exists(Path.Combine(dir, name)), name));
    }

    [Fact]
    public void GlobPatternsFormatAndParseBack()
    {
        const string pattern = "log_%y%m%d_%H%M%S.%6f.txt";
        // AddTicks(1234567) adds 0.1234567 s, and %6f writes 123456, dropping the seventh digit.
        // The parsed value is therefore 123456000 ns, which compares below the full time.
        var time = new DateTime(2024, 5, 7, 8, 9, 10).AddTicks(1234567);
        var name = GlobHelper.Format(pattern, time);
        Assert.Equal("log_20240507_080910.123456.txt", name);

        // Upper-casing the name shows that matching ignores case.
        Assert.True(GlobHelper.TryParse(pattern, name.ToUpperInvariant(), out var info));
        Assert.Equal((2024, 5, 7, 8, 9, 10, 123456000), (info.Year, info.Month, info.Day, info.Hour, info.Minute, info.Second, info.Nanoseconds));
        Assert.True(info < new DateTimeInfo(time) && new DateTimeInfo(time.AddYears(-1)) < info);

        // %2y keeps only two year digits, and %% writes a literal percent sign.
        Assert.Equal("24-05-%", GlobHelper.Format("%2y-%m-%%", info));
        Assert.True(GlobHelper.TryParse("*_%y%m%d.log", "app_20240507.log", out info));
        Assert.Equal(7, info.Day);
        // "2024057" is one digit short of %y%m%d, so the parse fails.
        Assert.False(GlobHelper.TryParse(pattern, "log_2024057_080910.123456.txt", out _));
        // The * wildcard does not match across the '/' in the name.
        Assert.False(GlobHelper.TryParse("*.log", "dir/app.log", out _));
    }
}
