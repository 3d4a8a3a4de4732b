using System;
using System.Configuration;

namespace dormeTix.Core.ComponentModel {
    /// <summary>Represents an attribute that specifies one or more properties to implements range validation on an object’s members.</summary>
    public class PropertiesRangeValidatorAttribute : ValueRangeValidatorAttribute {
        private string[] PropertyNames { get; }

        /// <summary>Initializes a new instance of the <see cref="PropertiesRangeValidatorAttribute"/> class.</summary>
        /// <param name="elementType">A <see cref="Type"/> representing the type of the element that this object is validating.</param>
        /// <param name="minimum">A <see cref="object"/> representing the minimum value of the validation range.</param>
        /// <param name="maximum">A <see cref="object"/> representing the maximum value of the validation range.</param>
        /// <param name="propertyNames">A <see cref="string"/> array representing the name of the sub-properties whose ranges will be compared for validation.</param>
        public PropertiesRangeValidatorAttribute(Type elementType, string[] propertyNames, string minimum, string maximum)
            : base(elementType, elementType, minimum, maximum) {
            // The element type is passed as both element and operand type, because minimum and
            // maximum describe whole elements whose named sub-properties are compared.
            this.PropertyNames = propertyNames;
        }

        /// <summary>Creates a <see cref="PropertiesRangeValidator"/> instance.</summary>
        public override ConfigurationValidatorBase ValidatorInstance {
            // Each access builds a new validator from the stored property names and bounds.
            get { return new PropertiesRangeValidator(this.ElementType, this.PropertyNames, this.Minimum, this.Maximum); }
        }
    }
}
