using System;
using System.Configuration;
using dormeTix.Core.Values;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// <see cref="KeyedValueRangeElementCollection{T}"/> に格納される、値の範囲を持つキー付きの構成要素クラス。
    /// </summary>
    /// <typeparam name="T">範囲に使用される要素の型。</typeparam>
    public class KeyedValueRangeElement<T> : ConfigurationElementBase where T : IEquatable<T>, IComparable<T> {
        /// <summary>コレクションの要素を一意に識別する <see cref="System.Object"/>を取得する。</summary>
        public override object ElementKey { get { return this.Name; } }

        /// <summary>キーとなる名前を取得する。</summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        /// <summary>値の範囲を取得する。</summary>
        [ConfigurationProperty("value", IsRequired = true)]
        public ValueRanges<T> Range { get { return (ValueRanges<T>)this["value"]; } }
    }
}
