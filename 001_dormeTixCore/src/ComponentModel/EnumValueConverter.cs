using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace dormeTix.Core.ComponentModel
{
    /// <summary>
    /// Offers an enum's members as values of a numeric type. For example, with ValueType int the
    /// standard values are the members converted to int.
    /// </summary>
    public class EnumValueConverter<EnumType, ValueType> : EnumConverter
        where EnumType : struct, Enum
        where ValueType : struct, IConvertible, IComparable<ValueType>
    {
        private static ValueType Default => default;

        public EnumValueConverter() : base(typeof(EnumType))
        {}

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(((EnumType[])Enum.GetValues(typeof(EnumType))).
                Select((v) => Convert.ChangeType(v, typeof(ValueType))).
                ToArray());
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Anything that does not parse, including null or non-string input, yields
            // default(ValueType), such as 0, instead of throwing.
            if (Enum.TryParse(value as string, out EnumType result))
            {
                return Convert.ChangeType(result, typeof(ValueType));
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
