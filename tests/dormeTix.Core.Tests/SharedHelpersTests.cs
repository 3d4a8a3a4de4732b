/*
 * Covers helpers shared across the core library: natural ordering of address codes, fixed-width
 * Shift_JIS records with full-width text, and logger handler settings read from a configuration
 * section. It also covers cancellable contexts, enum display names, encoding names and tick-count
 * timers. TabFormatter and TestConfig below supply a custom formatter and a config loader for the
 * handler tests.
 */
using System.Configuration;
using System.IO;
using System.Text;
using dormeTix.Core.ComponentModel;
using dormeTix.Core.Configurations;
using dormeTix.Core.Effects;
using dormeTix.Core.IO;
using dormeTix.Core.Types;
using dormeTix.Core.Utilities;

using Xunit;

namespace dormeTix.Core.Tests;

public class SharedHelpersTests
{
    [Fact]
    public void AddressCodesSortNaturally()
    {
        var codes = new List<AddressCode>
        {
            new("10", "a10", "", ""), new("9", "a10", "", ""), new("10", "a9", "", ""), new("010", "a9", "x", ""),
        };
        // Natural comparison reads digit runs as numbers, so 9 precedes 10. "10" and "010" tie and
        // fall through to level 2, where a9 precedes a10, and then an empty level 3 precedes "x".
        codes.Sort((x, y) => x.CompareNaturalTo(y));
        Assert.Equal(new[] { "9/a10/", "10/a9/", "010/a9/x", "10/a10/" }, codes.Select(c => $"{c.Level1Code}/{c.Level2Code}/{c.Level3Code}"));
        // Plain CompareTo orders by characters, so "10" sorts before "9".
        Assert.True(new AddressCode("10", "", "", "").CompareTo(new AddressCode("9", "", "", "")) < 0);
    }

    [Fact]
    public void FixedWidthRecordWithFullwidthTextRoundTrips()
    {
        using var writer = new BufferWriter();
        // Half-width kana, letters, digits, the space and the tab become full-width characters,
        // with ｶﾞ merging into one ガ. The seven two-byte characters fill 14 of the 20 bytes, and
        // full-width spaces pad the rest.
        writer.WriteFullwidthString("ｶﾞｲﾄﾞ a\t1", 20);
        writer.Write("ABC", 5);
        var bytes = writer.ToArray();
        Assert.Equal(25, bytes.Length);
        // Shift_JIS: the padding is the full-width space 0x81 0x40.
        Assert.Equal(new byte[] { 0x81, 0x40 }, bytes.Skip(18).Take(2));

        var reader = new BufferReader(bytes);
        // Only the trailing padding is trimmed; the full-width spaces inside the text stay.
        Assert.Equal("ガイド　ａ　１", reader.ReadWhitespaceTrimmedString(20));
        Assert.Equal("ABC", reader.ReadTrimmedString(5));

        // A field of odd width cannot hold two-byte characters.
        Assert.Throws<ArgumentException>(() => writer.WriteFullwidthString("ア", 3));
    }

    [Fact]
    public void HandlerSettingsComeFromTheConfiguration()
    {
        var section = TestConfig.LoadLoggerSection(
            """
            <logger id="appLog">
              <handler type="dormeTix.Core.IO.LoggerConsoleHandler" formatter="No.Such.Formatter"
                       settingString="level=Warning; encoding=65001; outTID=false; outDateTime=maybe" />
              <handler type="dormeTix.Core.IO.LoggerConsoleHandler"
                       formatter="dormeTix.Core.Tests.TabFormatter, dormeTix.Core.Tests" settingString="encoding=shift_jis" />
              <handler type="dormeTix.Core.IO.LoggerConsoleHandler" formatter="dormeTix.Core.IO.BufferWriter" />
            </logger>
            """);
        var handlers = section.Loggers.Cast<LoggerConfigurationElement>().Single()
            .Cast<LoggerHandlerConfigurationElement>().Select(e => new LoggerConsoleHandler(e)).ToArray();

        // An unknown formatter type falls back to the default one.
        Assert.Same(DefaultLogFormatter.Default, handlers[0].Formatter);
        Assert.Equal(LogLevel.Warning, handlers[0].OutputLevel);
        // The encoding may be given as a code page number or as a name, with shift_jis mapping to
        // 932.
        Assert.Equal(65001, handlers[0].OutputEncoding.CodePage);
        Assert.False(handlers[0].OutputTID);
        // outDateTime=maybe is not a boolean, yet the setting still reads true.
        Assert.True(handlers[0].OutputDateTime);

        // The formatter attribute takes an assembly-qualified type name, which loads TabFormatter
        // from this test assembly.
        Assert.IsType<TabFormatter>(handlers[1].Formatter);
        Assert.Equal(932, handlers[1].OutputEncoding.CodePage);
        // A type that is not a formatter is not used as one.
        Assert.Same(DefaultLogFormatter.Default, handlers[2].Formatter);
    }

    [Fact]
    public void DisposedContextLeavesItsManager()
    {
        using var manager = new CancellableContextManager();
        // A context prepared under a key is found by that key until it is disposed; after that,
        // the key gives null, just like one never used.
        var context = manager.PrepareContext("job");
        Assert.Same(context, manager.GetContext("job"));
        context.Dispose();
        Assert.Null(manager.GetContext("job"));
        Assert.Null(manager.GetContext("other"));
    }

    private enum Shade { [EnumDisplayName("明るい")] Light, Dark }

    [Fact]
    public void EnumDisplayNamesAndEncodingNames()
    {
        Assert.Equal("明るい", EnumDisplayNameCache<Shade>.GetName(Shade.Light));
        // A member without EnumDisplayName yields null, not its own name.
        Assert.Null(EnumDisplayNameCache<Shade>.GetName(Shade.Dark));
        var converter = new EncodingConverter();
        Assert.Equal(932, ((Encoding)converter.ConvertFrom("shift_jis")).CodePage);
        // A bare number is taken as a code page. An unknown name throws an ArgumentException or a
        // subclass of it.
        Assert.Equal(Encoding.UTF8.CodePage, ((Encoding)converter.ConvertFrom("65001")).CodePage);
        Assert.ThrowsAny<ArgumentException>(() => converter.ConvertFrom("no-such-encoding"));
    }

    [Fact]
    public void TimersFollowTheTickCount()
    {
        var timer = new PassiveTimer(200, autoReset: false);
        var counter = AnimationCounter.CreateLinearCounter(100);
        counter.Start();
        Assert.True(counter.IsStarted);
        // Right after creation neither has expired. The 250 ms sleep outlasts both the 200 ms
        // timer and the 100 ms counter.
        Assert.False(timer.IsExpired);
        Assert.False(counter.IsExpired);
        Thread.Sleep(250);
        Assert.True(timer.IsExpired);
        Assert.True(counter.IsExpired);
    }
}

/// <summary>
/// Writes only the level and the text, separated by a tab; time, thread id and exception are
/// ignored.
/// </summary>
public class TabFormatter : ILogFormatter
{
    public void Format(LoggerHandlerBase handler, TextWriter writer, LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e)
        => writer.Write(logLevel + "\t" + text);
}

/// <summary>Loads a loggerSection the way App.config holds it, from a temporary config file.</summary>
internal static class TestConfig
{
    /// <summary>
    /// Wraps the given logger elements in a config file that registers loggerSection, opens it
    /// through OpenMappedExeConfiguration and returns the section. The temporary directory is
    /// deleted in finally, even when loading fails, and before the caller uses the section.
    /// </summary>
    public static LoggerConfigurationSection LoadLoggerSection(string loggers)
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var file = Path.Combine(dir, "app.config");
        File.WriteAllText(file,
            $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <configSections>
                <section name="loggerSection" type="dormeTix.Core.Configurations.LoggerConfigurationSection, dormeTix.Core" />
              </configSections>
              <loggerSection><loggers>{loggers}</loggers></loggerSection>
            </configuration>
            """);
        try
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = file };
            var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            return (LoggerConfigurationSection)config.GetSection("loggerSection");
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
