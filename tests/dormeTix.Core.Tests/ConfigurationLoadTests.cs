using System.Configuration;
using System.Drawing;

using dormeTix.Core.Configurations;

using Xunit;

namespace dormeTix.Core.Tests;

public class ConfigurationLoadTests
{
    public class ColorSection : ConfigurationSectionBase
    {
        [ConfigurationProperty("back", IsRequired = true)]
        public ColorConfigurationElement Back => (ColorConfigurationElement)this["back"];
    }

    [Fact]
    public void LoadFromStringReadsTheSection()
    {
        var section = ConfigurationSectionBase.LoadFromString<ColorSection>(
            "<?xml version=\"1.0\"?><!-- c --><colors><back color=\"Red\" /></colors>", "colors");
        Assert.Equal(Color.Red, section.Back.Color);
    }

    [Fact]
    public void LoadFromStringRejectsBadDocuments()
    {
        var e = Assert.Throws<ConfigurationErrorsException>(() =>
            ConfigurationSectionBase.LoadFromString<ColorSection>("<?pi x?><colors />", "colors"));
        Assert.Contains("pi", e.Message);
        Assert.Throws<ConfigurationErrorsException>(() =>
            ConfigurationSectionBase.LoadFromString<ColorSection>("<Colors />", "colors"));
        Assert.Throws<ConfigurationErrorsException>(() =>
            ConfigurationSectionBase.LoadFromString<ColorSection>("<colors><fore color=\"Red\" /></colors>", "colors"));
        Assert.Throws<ConfigurationErrorsException>(() =>
            ConfigurationSectionBase.LoadFromString<ColorSection>("<colors />", "colors"));
    }
}
