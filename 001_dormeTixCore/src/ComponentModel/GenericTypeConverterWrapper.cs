/*
 * Lets one non-generic TypeConverter stand in for a closed generic type. The constructor checks
 * that type is built from the generic definition itemType. It closes converterType over the same
 * type arguments and creates it with its public parameterless constructor. The four conversion
 * methods forward to that instance, and the other members keep TypeConverter's base behavior.
 */
using dormeTix.Core.Properties;
using System;
using System.ComponentModel;
using System.Globalization;

namespace dormeTix.Core.ComponentModel
{
    public class GenericTypeConverterWrapper : TypeConverter
    {
        private readonly TypeConverter converter;
        public GenericTypeConverterWrapper(Type type, Type converterType, Type itemType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == itemType)
            {
                // Example: for type Nullable<int> with itemType Nullable<>, a converter definition
                // with one type parameter is closed over int. If the argument counts do not match,
                // MakeGenericType throws its own exception.
                var converterConstructor = converterType.MakeGenericType(type.GetGenericArguments()).GetConstructor(Array.Empty<Type>());
                if(converterConstructor != null)
                {
                    converter = (TypeConverter)converterConstructor.Invoke(Array.Empty<object>());
                    return;
                }
            }
            // This is reached when type is not a constructed form of itemType, or when the closed
            // converter has no public parameterless constructor.
            throw new ArgumentException(Resources.IncompatibleType, nameof(type));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return converter.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return converter.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return converter.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return converter.ConvertTo(context, culture, value, destinationType);
        }
    }
}
