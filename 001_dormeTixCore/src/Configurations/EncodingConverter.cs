/*
 * Type converter that turns configuration values written as strings into Encoding objects by name
 * through EncodingHelper.GetEncoding; other source types fall back to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.Configurations
{
    /// <summary>
    /// 文字列からEncodingへ変換する
    /// </summary>
    public class EncodingConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value is not a string and goes to the base converter.
            if (value is string name)
            {
                return EncodingHelper.GetEncoding(name);
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
