/*
 * Attribute form of ArrayValidator: it keeps the ValidateArrayOption flags given on a
 * configuration property and passes them to the validator it creates.
 */
using System.Configuration;

namespace dormeTix.Core.ComponentModel {
    /// <summary>配列の値のバリデータを取得する属性。</summary>
    public sealed class ArrayValidatorAttribute : ConfigurationValidatorAttribute {
        /// <summary>検査オプションを取得する。</summary>
        public ValidateArrayOption Options { get; private set; }

        /// <summary>コンストラクタ。</summary>
        /// <param name="options">検査オプション。</param>
        public ArrayValidatorAttribute(ValidateArrayOption options) {
            this.Options = options;
        }

        /// <summary>
        /// <see cref="ArrayValidator"/> のインスタンスを生成する。
        /// </summary>
        public override ConfigurationValidatorBase ValidatorInstance {
            // Each read creates a new validator that carries the stored flags.
            get { return new ArrayValidator(this.Options); }
        }
    } // End of Class !
}
