/*
 * Marks a property with the configuration attribute name and the integer limits that the integer
 * configuration element passes to an IntegerValidator.
 */
using System;

namespace dormeTix.Core.Configurations {
    /// <summary><see cref="CustomConfigurationElement"/> に使用される、 IntegerProperty を表す属性クラス。</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IntegerPropertyAttribute : Attribute {
        /// <summary>コンストラクタ。</summary>
        /// <param name="name"><see cref="IntegerPropertyAttribute.Name"/> を参照。</param>
        public IntegerPropertyAttribute(string name) {
            Name = name;
            // With no named arguments, the bounds are the full Int32 range and the resolution is
            // 1, so every int passes.
            MinValue = int.MinValue;
            MaxValue = int.MaxValue;
            // This flag is handed to IntegerValidator unchanged.
            RangeIsExclusive = false;
            Resolution = 1;
        }

        /// <summary>使用される属性名を取得する。</summary>
        public string Name { get; set; }
        /// <summary>許容される最小値を取得する。</summary>
        public int MinValue { get; set; }
        /// <summary>許容される最大値を取得する。</summary>
        public int MaxValue { get; set; }
        /// <summary>値が<see cref="MinValue"/>と<see cref="MaxValue"/>から除外される範囲にあるかどうかを表す値を取得する。</summary>
        public bool RangeIsExclusive { get; set; }
        /// <summary>値の解像度を取得する。</summary>
        public int Resolution { get; set; }
    }
}
