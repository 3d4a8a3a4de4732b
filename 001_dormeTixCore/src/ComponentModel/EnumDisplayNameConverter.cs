/*
 * Converts enum values to and from the EnumDisplayNameAttribute names resolved for the given
 * culture. Whenever no display name applies, it falls back to EnumConverter's plain member-name
 * conversion.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace dormeTix.Core.ComponentModel
{
    public class EnumDisplayNameConverter : EnumConverter
    {
        public EnumDisplayNameConverter(Type type) : base(type)
        { }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var displayName = value as string;
            if (displayName != null)
            {
                // GetFields also returns the public instance field value__. It has no attribute,
                // so its name is null and never equals a non-null string. If two members share a
                // display name, the first one found wins.
                foreach (var field in EnumType.GetFields())
                    if (GetDisplayName(field, culture) == displayName)
                        return field.GetValue(null);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Enum.GetName returns null for values that match no single member, for example
                // combined flags. Those are formatted by the base converter.
                var name = Enum.GetName(EnumType, value);
                if (name != null)
                {
                    var displayName = GetDisplayName(EnumType.GetField(name), culture);
                    if (displayName != null)
                        return displayName;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        private static string GetDisplayName(FieldInfo field, CultureInfo culture)
        {
            if (field == null)
                return null;

            var attributeType = typeof(EnumDisplayNameAttribute);
            // GetCustomAttribute also matches subclasses of EnumDisplayNameAttribute. Other
            // EnumDisplayNameAttributeBase subclasses are not seen.
            var attribute = Attribute.GetCustomAttribute(field, attributeType) as EnumDisplayNameAttribute;
            return attribute?.GetName(culture);
        }
    }
}
