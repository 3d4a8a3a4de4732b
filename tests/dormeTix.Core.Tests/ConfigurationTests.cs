/*
 * Loads configuration sections the two ways the program does: from an application configuration
 * file through ConfigurationManager, and from an XML string through LoadFromString. The tests
 * check the parsed units, variable scopes, number ranges, colours, encodings, bounded values and
 * loggers. The theory at the end feeds malformed XML and expects a ConfigurationErrorsException
 * naming the offending part.
 */
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Text;

using dormeTix.Core.Configurations;

using Xunit;

namespace dormeTix.Core.Tests;

public class ConfigurationTests
{
    /// <summary>
    /// The element behind Back is required, so a section without it fails to load.
    /// EncodingConverter turns the encoding name into an Encoding.
    /// </summary>
    public class TestSection : ConfigurationSectionBase
    {
        [ConfigurationProperty("back", IsRequired = true)]
        public ColorConfigurationElement Back => (ColorConfigurationElement)this["back"];

        [ConfigurationProperty("ports")]
        public KeyedValueRangeElementCollection<int> Ports => (KeyedValueRangeElementCollection<int>)this["ports"];

        [ConfigurationProperty("encoding")]
        [TypeConverter(typeof(EncodingConverter))]
        public Encoding Encoding => (Encoding)this["encoding"];
    }

    /// <summary>
    /// The attributes bound Retries to 0 through 10 and Title to 8 characters; a retries value of
    /// 11 makes loading throw.
    /// </summary>
    public class PlotterSection : ConfigurationSectionBase
    {
        [ConfigurationProperty("retries")]
        [IntegerProperty("value", MinValue = 0, MaxValue = 10)]
        public IntegerConfigurationElement Retries => (IntegerConfigurationElement)this["retries"];

        [ConfigurationProperty("title")]
        [StringProperty("text", MaxLength = 8)]
        public StringConfigurationElement Title => (StringConfigurationElement)this["title"];
    }

    /// <summary>Opens a section written in an application configuration file, as the program does.</summary>
    private static T OpenSection<T>(string name, string xml) where T : ConfigurationSection
    {
        // The section is declared under configSections by its assembly-qualified type name, so
        // ConfigurationManager can build it from the file.
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
        File.WriteAllText(path, "<?xml version=\"1.0\"?><configuration><configSections><section name=\"" + name
            + "\" type=\"" + typeof(T).AssemblyQualifiedName + "\" /></configSections>" + xml + "</configuration>");
        try
        {
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = path }, ConfigurationUserLevel.None);
            return (T)configuration.GetSection(name);
        }
        finally
        {
            // The finally block deletes the file even when reading the section throws, as it does
            // in the out-of-range case below.
            File.Delete(path);
        }
    }

    [Fact]
    public void UnitsLoadWithCategoriesAndGroups()
    {
        var section = OpenSection<UnitConfigurationSection>("units", @"<units><categories>
  <category id=""length"" name=""長さ"">
    <units>
      <unit id=""m"" name=""メートル"" symbol=""m"" conversionFactor=""1"" />
      <unit id=""km"" name=""キロメートル"" symbol=""km"" conversionFactor=""0.001"" />
    </units>
    <groups>
      <group id=""metric"" name=""メートル法""><unit id=""m"" /><unit id=""km"" /></group>
    </groups>
  </category>
  <category id=""time"" name=""時間"" />
</categories></units>");
        var categories = section.Categories.ToList();
        Assert.Equal(new[] { "length", "time" }, categories.Select(c => c.Id));
        var length = categories[0];
        Assert.Equal("長さ", length.Name);
        Assert.Equal(0.001, length.Units.GetChildElement(length.Units[1])!.ConversionFactor);
        Assert.Equal("km", length.Units[1].Symbol);
        var group = Assert.Single(length.Groups);
        Assert.Equal(("metric", "メートル法"), (group.Id, group.Name));
        Assert.Equal(new[] { "m", "km" }, group.Select(u => u.Id));
        Assert.Empty(categories[1].Units);
    }

    [Fact]
    public void VariablesLoadByScope()
    {
        // LoadFromString takes the XML text and the name of its root element instead of a file.
        var section = ConfigurationSectionBase.LoadFromString<VariableConfigurationSection>(@"<variables>
  <scope id=""db""><variable name=""HOST"" value=""a"" /><variable name=""PORT"" value=""1"" /><variable name=""HOST"" value=""b"" /></scope>
  <scope id=""web""><variable name=""HOST"" value=""c"" /></scope>
</variables>", "variables");
        Assert.Equal(new[] { "db", "web" }, section.Variables.Select(s => s.Id));
        // For a repeated name the later value wins.
        Assert.Equal(new[] { "HOST=b", "PORT=1" }, section.GetScope("db").Select(v => v.Name + "=" + v.Value).OrderBy(s => s));
        Assert.Equal("c", section.GetScope("web").Single().Value);
        Assert.Null(section.GetScope("none"));
    }

    [Fact]
    public void KeyedValueRangesColourAndEncodingLoad()
    {
        // A declaration and a comment before the root element are accepted, and the encoding name
        // shift_jis becomes code page 932.
        var section = ConfigurationSectionBase.LoadFromString<TestSection>(@"<?xml version=""1.0""?><!-- c --><test encoding=""shift_jis"">
  <back color=""Red"" />
  <ports><range name=""http"" value=""80,8000-8099"" /><range name=""low"" value="" -10 - -1 , 0"" /></ports>
</test>", "test");
        Assert.Equal(Color.Red, section.Back.Color);
        Assert.Equal(932, section.Encoding.CodePage);
        var items = section.Ports.Items;
        Assert.Equal(new[] { "http", "low" }, items.Keys);
        // A range string is a comma-separated list of single values and inclusive a-b spans. So
        // "80,8000-8099" holds 80 and 8000 through 8099, but not 79, 81, 7999 or 8100.
        Assert.Equal(new[] { 80, 8000, 8099 }, new[] { 79, 80, 81, 7999, 8000, 8099, 8100 }.Where(items["http"].Contains));
        // Spaces around items are allowed and a leading minus belongs to the number, so " -10 - -1
        // , 0" holds -10 through -1 and 0.
        Assert.Equal(new[] { -10, -1, 0 }, new[] { -11, -10, -1, 0, 1 }.Where(items["low"].Contains));
        Assert.Equal("80,8000-8099", items["http"].ToString());
    }

    [Fact]
    public void SingleValueElementsReadOnFirstLoad()
    {
        var section = OpenSection<PlotterSection>("plotter", @"<plotter><retries value=""3"" /><title text=""plot"" /></plotter>");
        Assert.Equal((3, "plot"), (section.Retries.Value, section.Title.Value));
        Assert.Throws<ConfigurationErrorsException>(() => OpenSection<PlotterSection>("plotter", @"<plotter><retries value=""11"" /></plotter>"));
    }

    [Fact]
    public void LoggersLoad()
    {
        var section = OpenSection<LoggerConfigurationSection>("loggerSection", @"<loggerSection><loggers>
  <logger><handler name=""file"" type=""FileHandler"" formatter=""Fmt"" settingString=""a.log"" /><handler type=""ConsoleHandler"" /></logger>
  <logger id=""audit"" />
</loggers></loggerSection>");
        var loggers = section.Loggers.ToList();
        // A logger without an id gets "appLog", and a handler's missing attributes read as empty
        // strings.
        Assert.Equal(new[] { "appLog", "audit" }, loggers.Select(l => l.ID));
        Assert.Equal(new[] { "file|FileHandler|Fmt|a.log", "|ConsoleHandler||" },
            loggers[0].Select(h => string.Join("|", h.Name, h.Type, h.Formatter, h.SettingString)));
    }

    /// <summary>
    /// Each case names text the error message must contain: the processing instruction, the
    /// lower-case root name, the unknown element, the missing required element or the missing value
    /// attribute. The malformed "1-x" and reversed "9-1" ranges pass an empty string, so they only
    /// need to throw.
    /// </summary>
    [Theory]
    [InlineData("<?pi x?><test><back color=\"Red\" /></test>", "pi")]
    [InlineData("<Test><back color=\"Red\" /></Test>", "test")]
    [InlineData("<test><back color=\"Red\" /><fore color=\"Red\" /></test>", "fore")]
    [InlineData("<test />", "back")]
    [InlineData("<test><back color=\"Red\" /><ports><range name=\"a\" /></ports></test>", "value")]
    [InlineData("<test><back color=\"Red\" /><ports><range name=\"a\" value=\"1-x\" /></ports></test>", "")]
    [InlineData("<test><back color=\"Red\" /><ports><range name=\"a\" value=\"9-1\" /></ports></test>", "")]
    public void BadSectionsThrow(string xml, string named)
    {
        var e = Assert.Throws<ConfigurationErrorsException>(() => ConfigurationSectionBase.LoadFromString<TestSection>(xml, "test"));
        Assert.Contains(named, e.Message);
    }
}
