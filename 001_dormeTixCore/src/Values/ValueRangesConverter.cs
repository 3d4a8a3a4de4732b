/*
 * Turns text such as "1-5,7" into ValueRanges<T>. The generic converter splits the text on commas
 * and each item on a dash. Both ends are read with T's own TypeConverter in the invariant culture,
 * and each range is checked before the set is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using dormeTix.Core.ComponentModel;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Values
{
    /// <summary>
    /// <see cref="ValueRanges{T}"/> に付ける TypeConverter。閉じた型ごとに <see cref="ValueRangesConverter{T}"/> へ委ねる。
    /// </summary>
    public class ValueRangesConverter : GenericTypeConverterWrapper
    {
        /// <summary>
        /// Gives the base the open generic converter type and the open target type.
        /// </summary>
        public ValueRangesConverter(Type type) : base(type, typeof(ValueRangesConverter<>), typeof(ValueRanges<>))
        {
        }
    }

    /// <summary>
    /// 文字列から <see cref="ValueRanges{T}"/> へ変換する。各値は T の TypeConverter でインバリアントカルチャとして読む。
    /// </summary>
    public class ValueRangesConverter<T> : TypeConverter where T : IEquatable<T>, IComparable<T>
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Input that is not a string goes to the base TypeConverter.
            if (!(value is string text))
            {
                return base.ConvertFrom(context, culture, value);
            }
            var converter = TypeDescriptor.GetConverter(typeof(T));
            var ranges = new List<(T, T)>();
            // An empty string or a trailing comma yields an empty item, which is passed to T's
            // converter as it stands.
            foreach (var item in text.Split(','))
            {
                var range = item.Trim();
                // 先頭の '-' は最小値の符号として扱い、その後の最初の '-' で最小値と最大値を分ける。
                var separator = range.Length > 1 ? range.IndexOf('-', 1) : -1;
                // For "-3--1" the search starts at index 1 and finds the dash at index 2, so the
                // minimum is "-3" and the maximum "-1". For "-3" alone no separator is found and
                // the whole item is one value.
                var minimum = (T)converter.ConvertFromInvariantString(separator < 0 ? range : range.Substring(0, separator));
                // A single value becomes a one-point range with equal ends.
                var maximum = separator < 0 ? minimum : (T)converter.ConvertFromInvariantString(range.Substring(separator + 1));
                // Reversed ends such as "5-1" reject the whole string, while equal ends are
                // allowed.
                if (minimum.CompareTo(maximum) > 0)
                {
                    throw new FormatException(Resources.RangeValidator_MinGreaterThanMax);
                }
                ranges.Add((minimum, maximum));
            }
            return new ValueRanges<T>(ranges);
        }
    }
}
