using System;
using System.Configuration;

namespace dormeTix.Core.ComponentModel {
    /// <summary>Represents an attribute that specifies a property to implements range validation on an object’s members.</summary>
    public class PropertyRangeValidatorAttribute : ValueRangeValidatorAttribute {
        private string PropertyName { get; }

        /// <summary>Initializes a new instance of the <see cref="PropertyRangeValidatorAttribute"/> class with the type of the element that owns the property containing the range value to validate, the property name, and the minimum and maximum values of the validation range.</summary>
        /// <param name="elementType">A <see cref="Type"/> representing the type of the element that this object is validating.</param>
        /// <param name="operandType">A <see cref="Type"/> representing the operand type that this object is validating.</param>
        /// <param name="propertyName">The name of the sub-property whose range will be compared for validation.</param>
        /// <param name="minimum">A <see cref="object"/> representing the minimum value of the validation range.</param>
        /// <param name="maximum">A <see cref="object"/> representing the maximum value of the validation range.</param>
        public PropertyRangeValidatorAttribute(Type elementType, Type operandType, string propertyName, string minimum, string maximum)
            : base(elementType, operandType, minimum, maximum) {
            // Element and operand types stay separate here. The element owns the property, and the
            // operand is the type of the property value compared with the bounds.
            this.PropertyName = propertyName;
        }

        /// <summary>Creates a <see cref="PropertyRangeValidator"/> instance.。</summary>
        public override ConfigurationValidatorBase ValidatorInstance {
            // Each access builds a new validator from the stored types, property name and bounds.
            get { return new PropertyRangeValidator(this.ElementType, this.OperandType, this.PropertyName, this.Minimum, this.Maximum); }
        }
    }
}
