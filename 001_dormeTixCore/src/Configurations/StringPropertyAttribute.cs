/*
 * Marks a property with the configuration attribute name and the length limits that the string
 * configuration element passes to a StringValidator.
 */
using System;

namespace dormeTix.Core.Configurations {
    /// <summary><see cref="CustomConfigurationElement"/> に使用される、文字列の StringProperty を表す属性クラス。</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StringPropertyAttribute : Attribute {
        /// <summary>コンストラクタ。</summary>
        /// <param name="name"><see cref="StringPropertyAttribute.Name"/> を参照。</param>
        public StringPropertyAttribute(string name) {
            this.Name = name;
            // With no named arguments, the limits run from 0 to Int32.MaxValue, so any length
            // passes, including the empty string.
            this.MinLength = 0;
            this.MaxLength = int.MaxValue;
        }

        /// <summary>使用される属性名を取得する。</summary>
        public string Name { get; set; }
        /// <summary>使用される属性が許容する文字の最小長を取得する。</summary>
        public int MinLength { get; set; }
        /// <summary>使用される属性が許容する文字の最大長を取得する。</summary>
        public int MaxLength { get; set; }
    }
}
