/*
 * Collection of keyed value-range elements, read from child elements named "range". It can also
 * return a dictionary that maps each element's name to its range.
 */
using System;
using System.Collections.Generic;
using dormeTix.Core.Values;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// <see cref="KeyedValueRangeElement{T}"/>のコレクション要素。
    /// </summary>
    public class KeyedValueRangeElementCollection<T> : ConfigurationElementCollectionBase<KeyedValueRangeElement<T>> where T : IEquatable<T>, IComparable<T> {
        /// <summary>コンストラクタ。</summary>
        public KeyedValueRangeElementCollection() {
            this.AddElementName = "range";
        }

        /// <summary>登録されている要素の全ての<see cref="ValueRanges{T}"/>を、<see cref="KeyedValueRangeElement{T}.Name"/>をキーとしたディクショナリとして返す。</summary>
        public Dictionary<string, ValueRanges<T>> Items {
            get {
                // A new dictionary is built on every read, so changing it does not change the
                // collection. Dictionary.Add throws ArgumentException if a name appears twice.
                var items = new Dictionary<string, ValueRanges<T>>();
                foreach (KeyedValueRangeElement<T> item in this) {
                    items.Add(item.Name, item.Range);
                }
                return items;
            }
        }
    }
}
