using System;
using System.Configuration;

namespace dormeTix.Core.ComponentModel {
    /// <summary>Represents an attribute that specifies validation on an object’s members.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ValueRangeValidatorAttribute : ConfigurationValidatorAttribute {
        /// <summary>Gets the minimum value of the range.</summary>
        public object Minimum { get; private set; }
        /// <summary>Gets the maximum value of the range.</summary>
        public object Maximum { get; private set; }
        /// <summary>Gets the type of the operand that this object is validating.</summary>
        public Type OperandType { get; }
        /// <summary>Gets the type of the element that this object is validating.</summary>
        public Type ElementType { get; }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class using the specified minimum and maximum values, with the <see cref="OperandType"/> property set to <see cref="System.Int32"/>.</summary>
        /// <param name="minimum">A <see cref="Int32"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Int32"/> that represents the maximum value.</param>
        public ValueRangeValidatorAttribute(int minimum, int maximum)
            : this(null, minimum, maximum) { }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class using the specified minimum and maximum values, with the <see cref="OperandType"/> property set to <see cref="System.Single"/>.</summary>
        /// <param name="minimum">A <see cref="Single"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Single"/> that represents the maximum value.</param>
        public ValueRangeValidatorAttribute(float minimum, float maximum)
            : this(null, minimum, maximum) { }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class  with the minimum and maximum values of the validation range, and a type value, with the <see cref="OperandType"/> property set to <see cref="System.Double"/>.</summary>
        /// <param name="minimum">A <see cref="Double"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Double"/> that represents the maximum value.</param>
        public ValueRangeValidatorAttribute(double minimum, double maximum)
            : this(null, minimum, maximum) { }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class  with the minimum and maximum values of the validation range, and a type value.</summary>
        /// <param name="type">A <see cref="Type"/> that represents the type of the validated property.</param>
        /// <param name="minimum">A <see cref="Object"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Object"/> that represents the maximum value.</param>
        public ValueRangeValidatorAttribute(Type type, string minimum, string maximum)
            : this(null, type, minimum, maximum) { }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class  with the minimum and maximum values of the validation range, and a type value, with the <see cref="OperandType"/> property set to <see cref="System.Int32"/>.</summary>
        /// <param name="elementType">A <see cref="Type"/> that represents the type of the element that this validator is validating.</param>
        /// <param name="minimum">A <see cref="Int32"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Int32"/> that represents the maximum value.</param>
        protected ValueRangeValidatorAttribute(Type elementType, int minimum, int maximum) {
            // The int, float and double forms fix the operand type to the type of their bounds and
            // keep the bounds boxed as that type. The public overloads pass a null element type,
            // so CanValidate in ValueRangeValidator falls back to the operand type.
            this.OperandType = typeof(int);
            this.ElementType = elementType;
            // Minimum and Maximum have private setters and are set only in these constructors.
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class  with the minimum and maximum values of the validation range, and a type value, with the <see cref="OperandType"/> property set to <see cref="System.Single"/>.</summary>
        /// <param name="elementType">A <see cref="Type"/> that represents the type of the element that this validator is validating.</param>
        /// <param name="minimum">A <see cref="Single"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Single"/> that represents the maximum value.</param>
        protected ValueRangeValidatorAttribute(Type elementType, float minimum, float maximum) {
            // This follows the int form with float. The bounds stay boxed floats, and
            // Single.CompareTo(object) throws ArgumentException for an argument that is not a
            // float, so compared values must be float as well.
            this.OperandType = typeof(float);
            this.ElementType = elementType;
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class  with the minimum and maximum values of the validation range, and a type value, with the <see cref="OperandType"/> property set to <see cref="System.Double"/>.</summary>
        /// <param name="elementType">A <see cref="Type"/> that represents the type of the element that this validator is validating.</param>
        /// <param name="minimum">A <see cref="Double"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Double"/> that represents the maximum value.</param>
        protected ValueRangeValidatorAttribute(Type elementType, double minimum, double maximum) {
            // This follows the int form with double. The bounds stay boxed doubles, and
            // Double.CompareTo(object) throws ArgumentException for an argument that is not a
            // double, so compared values must be double as well.
            this.OperandType = typeof(double);
            this.ElementType = elementType;
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        /// <summary>Initializes a new instance of the <see cref="ValueRangeValidatorAttribute"/> class  with the minimum and maximum values of the validation range, the element type and the operand type.</summary>
        /// <param name="elementType">A <see cref="Type"/> that represents the type of the element that this validator is validating.</param>
        /// <param name="operandType">A <see cref="Type"/> that represents the type of the operand that this validator is validating.</param>
        /// <param name="minimum">A <see cref="Object"/> that represents the minimum value.</param>
        /// <param name="maximum">A <see cref="Object"/> that represents the maximum value.</param>
        protected ValueRangeValidatorAttribute(Type elementType, Type operandType, string minimum, string maximum) {
            // Bounds given as text are stored as strings, without parsing here. The public (Type,
            // string, string) overload passes a null element type and uses the given type as the
            // operand type. Derived attributes call this form to supply an element type as well.
            this.OperandType = operandType;
            this.ElementType = elementType;
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        /// <summary>Creates a <see cref="ValueRangeValidator"/> instance.</summary>
        public override ConfigurationValidatorBase ValidatorInstance {
            // A new validator is created on each access, from the stored types and bounds exactly
            // as they were given.
            get { return new ValueRangeValidator(this.ElementType, this.OperandType, this.Minimum, this.Maximum); }
        }
    }
}
