/*
 * Wraps another TypeConverter, forwards its calls, and adds one step. A value produced by
 * ConvertFrom is run through the ValidationAttributes of the property being edited before it is
 * returned. A failing attribute throws ValidationException out of ConvertFrom, so an editor
 * converting input into the property rejects it instead of storing it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace dormeTix.Core.ComponentModel
{
    public class ValidatableTypeConverter : TypeConverter
    {
        private readonly TypeConverter inner;

        public ValidatableTypeConverter(TypeConverter inner)
        {
            this.inner = inner;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            return inner.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            return inner.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Conversion runs first, so validation sees the converted value, such as an int, not
            // the raw string. A conversion error surfaces before any validation.
            return Validate(context, inner.ConvertFrom(context, culture, value));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // ConvertTo only formats an existing value, so it is not validated.
            return inner.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return inner.CreateInstance(context, propertyValues);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return inner.GetCreateInstanceSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return inner.GetProperties(context, value, attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return inner.GetPropertiesSupported(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return inner.GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return inner.GetStandardValuesExclusive(context);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return inner.GetStandardValuesSupported(context);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            // IsValid consults only inner and does not apply the ValidationAttributes.
            return inner.IsValid(context, value);
        }

        /// <summary>
        /// This is public and static so other code can run the same check. Without a context or a
        /// property descriptor there are no attributes to read, and the value is returned
        /// unchecked.
        /// </summary>
        public static object Validate(ITypeDescriptorContext context, object value)
        {
            if (context == null)
                return value;
            var pd = context.PropertyDescriptor;
            if (pd == null)
                return value;
            // Attributes are checked in collection order, and the first failure throws.
            // DisplayName is used as the member name in the error message.
            foreach (var attr in pd.Attributes)
                if (attr is ValidationAttribute va)
                    va.Validate(value, pd.DisplayName);
            return value;
        }
    }
}
