/*
 * Checks configuration values that are arrays against the ValidateArrayOption flags given to the
 * constructor. Unique rejects any two equal elements, and the three sign flags reject elements
 * that compare above, equal to or below zero. A null value or a value that is not an array raises
 * an argument exception. The first element that breaks a rule raises ConfigurationErrorsException,
 * and checking stops there.
 */
using System;
using System.Configuration;
using dormeTix.Core.Properties;

namespace dormeTix.Core.ComponentModel {
    /// <summary>配列の値のバリデートを行うクラス。</summary>
    public class ArrayValidator : ConfigurationValidatorBase {
        /// <summary>検査オプションを取得する。</summary>
        public ValidateArrayOption Options { get; private set; }

        /// <summary>コンストラクタ。</summary>
        /// <param name="options">オプション。</param>
        public ArrayValidator(ValidateArrayOption options) {
            this.Options = options;
        }

        /// <summary>指定した型が検査可能かどうかを判定する。</summary>
        /// <param name="type">検査するデータ型。</param>
        /// <returns>true の場合は配列が指定されている。</returns>
        public override bool CanValidate(Type type) {
            // Any array type is accepted here, whatever its element type; element types are only
            // looked at inside Validate.
            return type.IsArray;
        }

        /// <summary>指定した値を検査する。</summary>
        /// <param name="value">値。</param>
        public override void Validate(object value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            var arr = value as Array;
            if (arr == null) { throw new ArgumentException(Resources.InvalidValidatorValueType, "value"); }
            int len = arr.Length;

            // Each element is checked in index order, with its uniqueness checked before its sign,
            // so the first failure found is the one reported.
            for (int i = 0; i < len; i++) {
                var v = arr.GetValue(i);

                // 重複チェック
                if ((this.Options & ValidateArrayOption.Unique) != 0) {
                    // Each element is compared only with the elements after it, so every pair is
                    // checked once; this takes time proportional to the square of the length.
                    for (int j = i + 1; j < len; j++) {
                        var v2 = arr.GetValue(j);

                        // Two nulls count as duplicates, while a null and a non-null do not. For
                        // [3, 5, 3], the pass with i=0 finds a match at j=2 and throws with 3 in
                        // the message.
                        if (v != null ? v.Equals(v2) : v2 == null) {
                            throw new ConfigurationErrorsException(string.Format(Resources.ValidateDuplicatedValue, v));
                        }
                    }
                }

                // 不等号チェック
                if ((this.Options & (ValidateArrayOption.RejectPositiveNumber | ValidateArrayOption.RejectZero | ValidateArrayOption.RejectNegativeNumber)) != 0) {
                    // IComparableインターフェースが実装されているかを確認して比較が行えるかどうか。
                    if (v is IComparable) {
                        // Zero is converted to the element's own runtime type so that CompareTo
                        // compares like with like; for a double element it becomes 0.0. Elements
                        // that are not IComparable skip the sign checks.
                        var c = ((IComparable)v).CompareTo(Convert.ChangeType(0, v.GetType()));
                        if ((this.Options & ValidateArrayOption.RejectPositiveNumber) != 0 && c > 0) { throw new ConfigurationErrorsException(string.Format(Resources.ValidatePositiveNumberRejected, v)); }
                        // Unlike the other two sign messages, this one has no value formatted into
                        // it.
                        if ((this.Options & ValidateArrayOption.RejectZero) != 0 && c == 0) { throw new ConfigurationErrorsException(Resources.ValidateZeroRejected); }
                        if ((this.Options & ValidateArrayOption.RejectNegativeNumber) != 0 && c < 0) { throw new ConfigurationErrorsException(string.Format(Resources.ValidateNegativeNumberRejected, v)); }
                    }
                }
            }

        }

    } // End of Class
}
