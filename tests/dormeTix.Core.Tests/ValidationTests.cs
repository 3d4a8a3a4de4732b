/*
 * Checks the configuration validators and the design-time type helpers. Rejects calls a validator
 * and expects an ArgumentException or ConfigurationErrorsException whose message holds the given
 * text. GridContext imitates a property grid, so converters can see the edited object and
 * property. Other tests cover value, property and collection range checks, a global provider that
 * validates edits, a converter exposing each flag as a property, and display-name enum conversion.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Drawing;

using dormeTix.Core.ComponentModel;
using dormeTix.Core.Configurations;
using dormeTix.Core.Utilities;

using Xunit;

namespace dormeTix.Core.Tests;

public class ValidationTests
{
    /// <summary>The context a PropertyGrid gives a converter: the edited object and its property.</summary>
    private sealed class GridContext : ITypeDescriptorContext
    {
        public GridContext(object instance, string property)
        {
            Instance = instance;
            PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
        }

        public IContainer? Container => null;
        public object Instance { get; }
        public PropertyDescriptor PropertyDescriptor { get; }
        public object? GetService(Type serviceType) => null;
        public void OnComponentChanged() { }
        public bool OnComponentChanging() => true;
    }

    private static void Rejects(ConfigurationValidatorBase validator, object value, params string[] parts)
    {
        // ThrowsAny accepts any exception; the next assertion narrows it to the two types accepted
        // here.
        var e = Assert.ThrowsAny<Exception>(() => validator.Validate(value));
        Assert.True(e is ArgumentException || e is ConfigurationErrorsException, e.ToString());
        foreach (var part in parts)
        {
            Assert.Contains(part, e.Message);
        }
    }

    [Fact]
    public void RangeValidatorsAcceptAndReject()
    {
        var value = new ValueRangeValidatorAttribute(1, 10).ValidatorInstance;
        Assert.True(value.CanValidate(typeof(int?)));
        value.Validate(1);
        // A string value is converted before comparing. For 11, the message names both bounds.
        value.Validate("10");
        Rejects(value, 11, "1", "10");

        var property = new PropertyRangeValidatorAttribute(typeof(Size), typeof(int), "Width", "1", "10").ValidatorInstance;
        // Only Width is checked, so a Height of 99 passes.
        property.Validate(new Size(10, 99));
        Rejects(property, new Size(11, 1), "Width");

        // Each named property is checked against the same property of both bounds.
        var properties = new PropertiesRangeValidatorAttribute(typeof(TimeSpan), new[] { "Hours", "Minutes" }, "08:00:00", "17:30:00").ValidatorInstance;
        properties.Validate(new TimeSpan(9, 30, 0));
        // 09:45 lies inside the time range yet fails, because its Minutes 45 exceed the upper
        // bound's 30; Hours 9 alone would pass.
        Rejects(properties, new TimeSpan(9, 45, 0), "08:00:00", "17:30:00");
    }

    [Fact]
    public void PropertiesRangeValidatorTakesAStructThatIsNotComparable()
    {
        var size = new PropertiesRangeValidatorAttribute(typeof(Size), new[] { "Width", "Height" }, "1, 1", "10, 20").ValidatorInstance;
        size.Validate(new Size(5, 5));
        // The bounds are parsed through Size's converter from "1, 1" and "10, 20", and Height 30
        // exceeds 20.
        Rejects(size, new Size(5, 30), "{Width=1, Height=1}", "{Width=10, Height=20}");
    }

    [Fact]
    public void ArrayAndCollectionValidatorsAcceptAndReject()
    {
        var array = new ArrayValidatorAttribute(ValidateArrayOption.Unique | ValidateArrayOption.RejectZero | ValidateArrayOption.RejectNegativeNumber).ValidatorInstance;
        // Unique, RejectZero and RejectNegativeNumber apply to int and double arrays alike. Each
        // of the next three arrays breaks one of these options.
        array.Validate(new[] { 1.5, 2.0 });
        Rejects(array, new[] { 1, 2, 1 });
        Rejects(array, new[] { 1, 0 });
        Rejects(array, new[] { 3.0, -2.0 }, "-2");

        var scope = ConfigurationSectionBase.LoadFromString<VariableConfigurationSection>(
            "<v><scope id=\"a\"><variable name=\"x\" value=\"1\" /><variable name=\"y\" value=\"2\" /></scope></v>", "v").GetScope("a");
        var count = new ConfigurationElementCollectionValidatorAttribute { MinCount = 1, MaxCount = 2 }.ValidatorInstance;
        Assert.True(count.CanValidate(scope.GetType()));
        count.Validate(scope);
        // The scope holds two variables, inside 1..2, so MinCount 3 and MaxCount 1 each reject it
        // and name the broken bound.
        Rejects(new ConfigurationElementCollectionValidatorAttribute { MinCount = 3 }.ValidatorInstance, scope, "3");
        Rejects(new ConfigurationElementCollectionValidatorAttribute { MaxCount = 1 }.ValidatorInstance, scope, "1");
    }

    public class Settings
    {
        /// <summary>
        /// This display name is what the out-of-range message shows.
        /// </summary>
        [ValueRange(1, 10)]
        [DisplayName("レベル")]
        public int Level { get; set; }

        [DefaultValue(Sides.Left)]
        public Sides Sides { get; set; }
    }

    [Flags]
    public enum Sides { None = 0, Left = 1, Right = 2, Both = 3, Top = 4 }

    [Fact]
    public void ValidatableTypeProviderRejectsAnOutOfRangeEdit()
    {
        var settings = new Settings();
        var context = new GridContext(settings, nameof(Settings.Level));
        // Register affects every int conversion made through TypeDescriptor, so finally
        // unregisters it. Afterwards, 11 converts without any check.
        ValidatableTypeProvider.Register();
        try
        {
            var converter = TypeDescriptor.GetConverter(typeof(int));
            Assert.Equal(7, converter.ConvertFromString(context, "7"));
            var e = Assert.Throws<ValidationException>(() => converter.ConvertFromString(context, "11"));
            Assert.Contains("レベル", e.Message);
        }
        finally
        {
            ValidatableTypeProvider.Unregister();
        }
        Assert.Equal(11, TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(context, "11"));
    }

    [Fact]
    public void FlagsEnumConverterEditsEachFlag()
    {
        var settings = new Settings { Sides = Sides.Left };
        var context = new GridContext(settings, nameof(Settings.Sides));
        var converter = new FlagsEnumConverter(typeof(Sides));
        Assert.True(converter.GetPropertiesSupported(context));
        Assert.False(converter.GetStandardValuesSupported(context));
        var flags = converter.GetProperties(context, settings.Sides, null);
        // None, being zero, gets no property, and Both appears next to the single flags.
        Assert.Equal(new[] { "Left", "Right", "Both", "Top" }, flags.Cast<PropertyDescriptor>().Select(p => p.Name));

        // The flag properties write back to settings through the context, not into the boxed value
        // passed as the component.
        flags["Top"].SetValue(settings.Sides, true);
        Assert.Equal(Sides.Left | Sides.Top, settings.Sides);
        // Both needs bits 1 and 2, and only Left is set among them.
        Assert.False((bool)flags["Both"].GetValue(settings.Sides));
        flags["Both"].SetValue(settings.Sides, true);
        // Setting Both ORs in bits 1 and 2, giving 7, which is Both | Top.
        Assert.Equal(Sides.Both | Sides.Top, settings.Sides);
        // Only flags that differ from the property's default are serialized.
        Assert.False(flags["Left"].ShouldSerializeValue(settings.Sides));
        Assert.True(flags["Right"].ShouldSerializeValue(settings.Sides));
        // Resetting Right clears its bit, because the default Left lacks it, leaving 5.
        flags["Right"].ResetValue(settings.Sides);
        Assert.Equal(Sides.Left | Sides.Top, settings.Sides);
    }

    [Fact]
    public void EnumDisplayNamesConvertBothWays()
    {
        var converter = new EnumDisplayNameConverter(typeof(NotificationIcon));
        Assert.Equal("情報", converter.ConvertToString(NotificationIcon.Information));
        Assert.Equal(NotificationIcon.Information, converter.ConvertFromString("情報"));
        // A plain member name converts as well as a display name does.
        Assert.Equal(NotificationIcon.None, converter.ConvertFromString("None"));
        Assert.Equal("エラー", EnumDisplayNameCache<NotificationIcon>.GetName(NotificationIcon.Error));
    }
}
