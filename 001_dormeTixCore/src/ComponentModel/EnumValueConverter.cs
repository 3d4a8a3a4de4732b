using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace dormeTix.Core.ComponentModel
{
    /// <summary>
    /// Offers an enum's members as values of a numeric type. For example, with TValue int the
    /// standard values are the members converted to int.
    /// </summary>
    public class EnumValueConverter<TEnum, TValue> : EnumConverter
        where TEnum : struct, Enum
        where TValue : struct, IConvertible, IComparable<TValue>
    {
        private static TValue Default => default;

        public EnumValueConverter() : base(typeof(TEnum))
        {}

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(((TEnum[])Enum.GetValues(typeof(TEnum))).
                Select((v) => Convert.ChangeType(v, typeof(TValue))).
                ToArray());
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Anything that does not parse, including null or non-string input, yields
            // default(TValue), such as 0, instead of throwing.
            if (Enum.TryParse(value as string, out TEnum result))
            {
                return Convert.ChangeType(result, typeof(TValue));
            }
            return Default;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Maps the stored number back to a member name; values without a name go to the
                // base converter.
                var name = Enum.GetName(this.EnumType, value);
                if (name != null)
                {
                    return name;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
