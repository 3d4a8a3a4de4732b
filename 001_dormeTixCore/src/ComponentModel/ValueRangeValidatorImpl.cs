/*
 * Checks an object against stored bounds and decides, on first use, how to type the bounds and how
 * to convert input. IsValid calls SetupConversion each time, but the setup runs only until
 * Conversion is set. Int, float and double bounds are kept as given, while other bounds are parsed
 * as strings with OperandType's TypeConverter. The setup checks through the comparer that the
 * minimum does not exceed the maximum and picks a conversion. IsValid then converts the value and
 * asks the comparer whether it lies in range, treating null and empty strings as valid.
 */
using dormeTix.Core.Properties;
using System;
using System.ComponentModel;
using System.Globalization;

namespace dormeTix.Core.ComponentModel
{
    internal class ValueRangeValidatorImpl
    {
        private readonly IValueRangeComparer comparer;

        public object Minimum { get; private set; }
        public object Maximum { get; private set; }
        public Type ElementType { get; }
        public Type OperandType { get; }
        /// <summary>
        /// Null means setup has not run yet; only Initialize sets it.
        /// </summary>
        private Func<object, object> Conversion { get; set; }

        public ValueRangeValidatorImpl(IValueRangeComparer comparer, Type elementType, Type operandType, object minimum, object maximum)
        {
            this.comparer = comparer;
            ElementType = elementType;
            OperandType = operandType;
            Minimum = minimum;
            Maximum = maximum;
        }

        public bool IsValid(object value)
        {
            // Runs before the null check, so a misconfigured attribute throws even when the value
            // is empty.
            SetupConversion();

            if (value == null || value is string str && string.IsNullOrEmpty(str))
                return true;

            try
            {
                // Any FormatException, InvalidCastException or NotSupportedException thrown while
                // converting or comparing makes the value invalid instead of propagating.
                return comparer.CompareRange(Conversion.Invoke(value), Minimum, Maximum);
            }
            catch (FormatException) { return false; }
            catch (InvalidCastException) { return false; }
            catch (NotSupportedException) { return false; }
        }

        protected static Func<object, object> GetConversion(Type type, TypeConverter converter)
        {
            // A value already of the target type passes through unchanged. Anything else goes
            // through the converter; with an Int32 converter, for example, the string "5" becomes
            // 5.
            return value => value?.GetType() == type ? value : converter.ConvertFrom(value);
        }
        private void Initialize(object minObj, object maxObj, Func<object, object> conversion)
        {
            //Check that minValue <= maxValue
            if (comparer.CompareOperands(minObj, maxObj) > 0)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.RangeValidator_MinGreaterThanMax, maxObj, minObj));

            Minimum = minObj;
            Maximum = maxObj;
            Conversion = conversion;
        }

        private void SetupConversion()
        {
            if (Conversion != null)
                return;

            object oMinValue = Minimum;
            object oMaxValue = Maximum;

            if (oMinValue == null || oMaxValue == null)
                throw new InvalidOperationException(Resources.RangeValidator_MustSetMinAndMax);

            // Only the minimum's runtime type picks the branch below.
            Type t = oMinValue.GetType();

            if (t == typeof(int))
            {
                // Without an element type, a general conversion in the invariant culture is used,
                // so "42" becomes 42 whatever the current culture. With an element type, that
                // type's converter is used instead.
                if (ElementType == null)
                    Initialize(oMinValue, oMaxValue, value => Convert.ToInt32(value, CultureInfo.InvariantCulture));
                else
                    Initialize(oMinValue, oMaxValue, GetConversion(ElementType, TypeDescriptor.GetConverter(ElementType)));
                return;
            }
            else if (t == typeof(float))
            {
                if (ElementType == null)
                    Initialize(oMinValue, oMaxValue, value => Convert.ToSingle(value, CultureInfo.InvariantCulture));
                else
                    Initialize(oMinValue, oMaxValue, GetConversion(ElementType, TypeDescriptor.GetConverter(ElementType)));
                return;
            }
            else if (t == typeof(double))
            {
                if (ElementType == null)
                    Initialize(oMinValue, oMaxValue, value => Convert.ToDouble(value, CultureInfo.InvariantCulture));
                else
                    Initialize(oMinValue, oMaxValue, GetConversion(ElementType, TypeDescriptor.GetConverter(ElementType)));
                return;
            }

            // Any other bound type is treated as a string that needs an operand type to be parsed.
            if (OperandType == null)
                throw new InvalidOperationException(Resources.RangeValidator_MustSetOperandType);

            // Without an element type, the converted value is compared directly with the bounds,
            // so the operand type must be IComparable.
            if (ElementType == null && !typeof(IComparable).IsAssignableFrom(OperandType))
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.RangeValidator_ArbitraryTypeNotIComparable, OperandType, typeof(IComparable).FullName));

            TypeConverter minMaxConverter = TypeDescriptor.GetConverter(OperandType);
            // Both bounds are cast to string and parsed; with decimal as the operand type, for
            // example, "1.5" and "9.5" become decimal values.
            object convertedMinValue = minMaxConverter.ConvertFromString((string)oMinValue);
            object convertedMaxValue = minMaxConverter.ConvertFromString((string)oMaxValue);

            // Input is converted with the same converter as the bounds, or with the element type's
            // converter when one is given.
            if (ElementType == null)
                Initialize(convertedMinValue, convertedMaxValue, GetConversion(OperandType, minMaxConverter));
            else
                Initialize(convertedMinValue, convertedMaxValue, GetConversion(ElementType, TypeDescriptor.GetConverter(ElementType)));
        }
    }
}
