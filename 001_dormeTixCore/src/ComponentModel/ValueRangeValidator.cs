using System;
using System.Configuration;
using System.Globalization;
using dormeTix.Core.ComponentModel;
using dormeTix.Core.Properties;

namespace dormeTix.Core.ComponentModel {
    /// <summary>
    /// Represents a validator that checks if the supplied value within the specified range.
    /// </summary>
    public class ValueRangeValidator : ConfigurationValidatorBase, IValueRangeComparer {
        private readonly ValueRangeValidatorImpl validator;

        /// <summary>範囲チェックの下限を取得する。</summary>
        public object Minimum { get { return this.validator.Minimum; } }
        /// <summary>範囲チェックの上限を取得する。</summary>
        public object Maximum { get { return this.validator.Maximum; } }
        /// <summary>比較する要素のクラス型の取得。</summary>
        public Type ElementType { get { return this.validator.ElementType; } }
        /// <summary>比較する operand のクラス型の取得。</summary>
        public Type OperandType { get { return this.validator.OperandType; } } 

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidator"/> class using the specified minimum and maximum values.</summary>
        /// <param name="elementType">The <see cref="Type"/> of the element to verify.</param>
        /// <param name="operandType">The <see cref="Type"/> of the operand to verify.</param>
        /// <param name="minimum">The minimum acceptable value.</param>
        /// <param name="maximum">The maximum acceptable value.</param>
        public ValueRangeValidator(Type elementType, Type operandType, object minimum, object maximum) {
            // The implementation is given a reference back to this validator along with the types
            // and bounds.
            this.validator = new ValueRangeValidatorImpl(this, elementType, operandType, minimum, maximum);
        }

        /// <summary>Determines whether the value validator can validate the specified type.</summary>
        /// <param name="type">The data type attempting to validate.</param>
        /// <returns><see langword="true"/> if the data type matches the element or operand type; otherwise <see langword="false"/>.</returns>
        public override bool CanValidate(Type type) {
            // Strings are always accepted, so values still in text form reach Validate.
            if (type == typeof(string)) { return true; }

            // ElementType takes precedence over OperandType. With neither set, only string can be
            // validated.
            var dt = this.ElementType ?? this.OperandType;
            if (dt == null) { return false; }
            if (type == dt) { return true; }
            // A Nullable form of the type is also accepted, for example int? when the type is int.
            if (Nullable.GetUnderlyingType(type) == dt) { return true; }

            return false;
        }

        /// <summary>Validates that an <see cref="Object"/> falls within this range configuration.</summary>
        /// <param name="value">Specifies the <see cref="Object"/> to be validated.</param>
        public override void Validate(object value) {
            // Failure is reported as ArgumentException carrying ValidationErrorMessage, which
            // subclasses may override.
            if (!this.validator.IsValid(value)) { throw new ArgumentException(this.ValidationErrorMessage); }
        }

        /// <summary>Gets a <see cref="string"/> that represents the contents of <see cref="ConfigurationValidatorBase.ValidationErrorMessage"/>.</summary>
        protected virtual string ValidationErrorMessage {
            get { return string.Format(CultureInfo.CurrentCulture, Resources.RangeValidator_ValidationError, this.Minimum, this.Maximum); }
        }

        /// <summary>範囲と value、対象の項目（プロパティ等)の比較を行う。</summary>
        virtual public int CompareOperands(object x, object y) {
            // This requires x to implement IComparable. Override it to compare an operand against
            // a range in another way.
            return ((IComparable)x).CompareTo(y);
        }

        /// <summary>範囲の比較を行う。</summary>
        virtual public int Compare(object x, object y) {
            // This requires x to implement IComparable. CompareRange calls this overload, so
            // overriding it changes every range check.
            return ((IComparable)x).CompareTo(y);
        }

        /// <summary>Validates that the specified values do not exceed the specified maximum and minimum values without cheking the type of the parameter.</summary>
        /// <param name="obj">A value of type <see cref="Object"/> that represents an object to compare.</param>
        /// <param name="minVal">A value of type <see cref="Object"/> that represents the minimum value.</param>
        /// <param name="maxVal">A value of type <see cref="Object"/> that represents the maximum value.</param>
        /// <returns><see langword="true"/> when the specified value does not exceed the specified maximum or minimum values; otherwise <see langword="false"/>.</returns>
        virtual public bool CompareRange(object obj, object minVal, object maxVal) {
            // The bounds are inclusive. With minVal 1 and maxVal 10, values 1 and 10 pass, while 0
            // and 11 fail.
            return this.Compare(minVal, obj) <= 0 && this.Compare(maxVal, obj) >= 0;
        }
    }
}
