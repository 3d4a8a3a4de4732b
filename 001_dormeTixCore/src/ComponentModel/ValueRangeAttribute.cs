/*
 * Validation attribute that accepts a value within an inclusive minimum and maximum. It stores the
 * bounds in a ValueRangeValidatorImpl and passes itself in as the comparer, so the validator
 * converts the input and then calls back into the virtual comparison methods here. Subclasses can
 * override those methods to change ordering. The protected constructors also take an element type,
 * which changes how input values are converted before comparison.
 */
using dormeTix.Core.Properties;
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace dormeTix.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class ValueRangeAttribute : ValidationAttribute, IValueRangeComparer
    {
        private readonly ValueRangeValidatorImpl validator;

        public object Minimum => validator.Minimum;
        public object Maximum => validator.Maximum;
        public Type ElementType => validator.ElementType;
        public Type OperandType => validator.OperandType;

        public ValueRangeAttribute(int minimum, int maximum)
            : this(null, minimum, maximum)
        {
        }
        public ValueRangeAttribute(double minimum, double maximum)
            : this(null, minimum, maximum)
        {
        }
        /// <summary>
        /// Bounds given as strings are parsed with the type's TypeConverter on first validation,
        /// not here.
        /// </summary>
        public ValueRangeAttribute(Type type, string minimum, string maximum)
            : this(null, type, minimum, maximum)
        {
        }

        protected ValueRangeAttribute(Type elementType, int minimum, int maximum)
            : this()
        {
            validator = new ValueRangeValidatorImpl(this, elementType, typeof(int), minimum, maximum);
        }
        protected ValueRangeAttribute(Type elementType, double minimum, double maximum)
            : this()
        {
            validator = new ValueRangeValidatorImpl(this, elementType, typeof(double), minimum, maximum);
        }
        protected ValueRangeAttribute(Type elementType, Type operandType, string minimum, string maximum)
            : this()
        {
            validator = new ValueRangeValidatorImpl(this, elementType, operandType, minimum, maximum);
        }
        /// <summary>
        /// Supplies the default message from resources through an accessor, so it is looked up when
        /// the message is needed.
        /// </summary>
        private ValueRangeAttribute() : base(() => Resources.RangeAttribute_ValidationError) { }

        /// <summary>
        /// The format receives the member name, the minimum and the maximum as its arguments 0, 1
        /// and 2.
        /// </summary>
        public override string FormatErrorMessage(string name)
            => string.Format(CultureInfo.CurrentCulture, ErrorMessageString, name, Minimum, Maximum);

        public override bool IsValid(object value) => validator.IsValid(value);

        public virtual int CompareOperands(object x, object y)
        {
            // Called while the bounds are being set up and outside IsValid's catch blocks, so a
            // bound that is not IComparable throws here.
            return ((IComparable)x).CompareTo(y);
        }

        public virtual int Compare(object x, object y)
        {
            return ((IComparable)x).CompareTo(y);
        }

        public virtual bool CompareRange(object obj, object minVal, object maxVal)
        {
            // The bound's own CompareTo does the work, and both ends are inclusive. For the range
            // 1 to 10, 10 passes because Compare(10, 10) is 0, while 11 fails.
            return Compare(minVal, obj) <= 0 && Compare(maxVal, obj) >= 0;
        }
    }
}
