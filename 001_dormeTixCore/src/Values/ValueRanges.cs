/*
 * Holds a set of inclusive ranges that ValueRangesConverter parses from text, and answers whether
 * a value falls in any of them; ToString writes the set back in the same comma-separated form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace dormeTix.Core.Values
{
    /// <summary>
    /// 両端を含む値の範囲の集合。
    /// 文字列では "1-5,7,10-12" のように、"最小値-最大値" の範囲または単一の値をカンマで区切って書く。
    /// </summary>
    /// <typeparam name="T">範囲の要素の型。</typeparam>
    [TypeConverter(typeof(ValueRangesConverter))]
    public class ValueRanges<T> where T : IEquatable<T>, IComparable<T>
    {
        /// <summary>
        /// Kept in input order, with nothing merged or sorted, so ranges may overlap or repeat.
        /// </summary>
        private readonly (T Minimum, T Maximum)[] ranges;

        public ValueRanges(IEnumerable<(T Minimum, T Maximum)> ranges)
        {
            this.ranges = ranges.ToArray();
        }

        /// <summary>
        /// 値がいずれかの範囲に含まれるかどうかを返す。
        /// </summary>
        public bool Contains(T value)
        {
            // A linear scan, so an empty set contains nothing. For "1-5,7", the value 6 fails both
            // ranges and 7 matches the range 7-7.
            return ranges.Any(range => range.Minimum.CompareTo(value) <= 0 && value.CompareTo(range.Maximum) <= 0);
        }

        /// <summary>
        /// 読み込んだときと同じ形式の文字列を返す。
        /// </summary>
        public override string ToString()
        {
            var converter = TypeDescriptor.GetConverter(typeof(T));
            // A range whose two ends are equal is written as one value, so 7-7 comes out as "7".
            return string.Join(",", ranges.Select(range => range.Minimum.Equals(range.Maximum)
                ? converter.ConvertToInvariantString(range.Minimum)
                : converter.ConvertToInvariantString(range.Minimum) + "-" + converter.ConvertToInvariantString(range.Maximum)));
        }
    }
}
