using System;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using dormeTix.Core.Properties;

namespace dormeTix.Core.ComponentModel {
    /// <summary>Represents a class that performs validation against a range of values that are obtained from the specified sub-property.</summary>
    public class PropertyRangeValidator : ValueRangeValidator {
        private string PropertyName { get; }

        /// <summary>Initializes a new instance of the <see cref="PropertyRangeValidator"/> class using the specified element type, property that contains the range of values, and maximum and minimum values.</summary>
        /// <param name="elementType">The <see cref="Type"/> of the element to verify.</param>
        /// <param name="minimum">The minimum acceptable value.</param>
        /// <param name="maximum">The maximum acceptable value.</param>
        /// <param name="propertyName">The name of the sub-property that holds the range of values to be validated.</param>
        /// <param name="operandType">The <see cref="Type"/> of the operand to verify.。</param>
        public PropertyRangeValidator(Type elementType, Type operandType, string propertyName, object minimum, object maximum)
            : base(elementType, operandType, minimum, maximum) {
            // Only one sub-property is checked. Use PropertiesRangeValidator when several must be
            // in range.
            this.PropertyName = propertyName;
        }

        /// <summary>Gets a <see cref="string"/> that represents the contents of <see cref="ConfigurationValidatorBase.ValidationErrorMessage"/>.</summary>
        protected override string ValidationErrorMessage {
            // The message names the property along with both bounds, so the failing setting can be
            // located.
            get { return string.Format(CultureInfo.CurrentCulture, Resources.PropertyRangeValidator_ValidationError, this.PropertyName, this.Minimum, this.Maximum); }
        }

        /// <summary>Validates that the specified value does not exceed the specified maximum and minimum values of the range of values obtained from a given sub-property.</summary>
        /// <param name="obj">A value of type <see cref="Object"/> that represents the value to validate.</param>
        /// <param name="minVal">A value of type <see cref="Object"/> that represents the minimum value.</param>
        /// <param name="maxVal">A value of type <see cref="Object"/> that represents the maximum value.</param>
        /// <returns><see langword="true"/> when the specified value does not exceed the specified maximum or minimum values; otherwise <see langword="false"/>.</returns>
        /// <exception cref="InvalidOperationException">プロパティが見つからない。</exception>
        public override bool CompareRange(object obj, object minVal, object maxVal) {
            // Only the named property is read from the value. minVal and maxVal are compared as
            // they are, unlike PropertiesRangeValidator, which reads the property from the bounds
            // too.
            var info = this.ElementType.GetProperty(this.PropertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty);
            // A missing property is only detected at validation time.
            if (info is null) { throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.PropertyNotFound, this.ElementType.FullName, this.PropertyName)); }

            // The bounds are inclusive. With bounds 1 and 10, a property value of 5 or 10 passes
            // and 11 fails.
            return base.CompareRange(info.GetValue(obj), minVal, maxVal);
        }
    }
}
