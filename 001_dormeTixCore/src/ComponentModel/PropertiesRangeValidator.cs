using System;
using System.Globalization;
using System.Reflection;
using dormeTix.Core.Properties;

namespace dormeTix.Core.ComponentModel {
    /// <summary>Represents a class that performs validation against a range of values that are obtained from the specified sub-properties.</summary>
    public class PropertiesRangeValidator : ValueRangeValidator {
        private string[] PropertyNames { get; }

        /// <summary>Initializes a new instance of the <see cref="PropertiesRangeValidator"/> class using the specified element type, holding properties each containing a range, and maximum and minimum values.</summary>
        /// <param name="elementType">The <see cref="Type"/> of the element to verify.</param>
        /// <param name="minimum">The minimum acceptable value.</param>
        /// <param name="maximum">The maximum acceptable value.</param>
        /// <param name="propertyNames">The name of the sub-property that holds the range of values to be validated.</param>
        public PropertiesRangeValidator(Type elementType, string[] propertyNames, object minimum, object maximum)
            : base(elementType, elementType, minimum, maximum) {
            this.PropertyNames = propertyNames;
        }

        /// <summary>Orders objects property by property: the first non-zero <see cref="ValueRangeValidator.Compare"/> result is returned, so later properties only break ties. If all are equal, the result is 0.</summary>
        /// <exception cref="InvalidOperationException">プロパティが見つからない。</exception>
        public override int CompareOperands(object x, object y) {
            foreach (var propertyName in this.PropertyNames) {
                var info = this.ElementType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty);
                if (info is null) { throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.PropertyNotFound, this.ElementType.FullName, propertyName)); }
                var result = base.Compare(info.GetValue(x), info.GetValue(y));
                if (result != 0) { return result; }
            }
            return 0;
        }

        /// <summary>Validates that the specified values do not exceed the specified maximum and minimum values for all specified sub-properties.</summary>
        /// <param name="obj">A value of type <see cref="Object"/> that represents an object to compare.</param>
        /// <param name="minVal">A value of type <see cref="Object"/> that represents the minimum value.</param>
        /// <param name="maxVal">A value of type <see cref="Object"/> that represents the maximum value.</param>
        /// <returns><see langword="true"/> when the specified value does not exceed the specified maximum or minimum values; otherwise <see langword="false"/>.</returns>
        /// <exception cref="InvalidOperationException">プロパティが見つからない。</exception>
        public override bool CompareRange(object obj, object minVal, object maxVal) {
            // Each named sub-property is read from the value and from minVal and maxVal alike, so
            // the bounds must be instances of ElementType too. The first property out of range
            // ends the check with false. An empty name list passes.
            foreach (var propertyName in this.PropertyNames) {
                // Non-public properties are found as well.
                var info = this.ElementType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty);
                // A missing property is only detected here, at validation time, not when the
                // validator is built.
                if (info is null) { throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.PropertyNotFound, this.ElementType.FullName, propertyName)); }

                // Each property must satisfy min <= value <= max, with the bounds included.
                if (!base.CompareRange(info.GetValue(obj), info.GetValue(minVal), info.GetValue(maxVal))) { return false; }
            }
            return true;
        }
    }
}
