/*
 * Range check that applies ValueRangeAttribute's check to one named property of the value instead
 * of the value itself. Unlike the plural form, minVal and maxVal go to the base as they are, so
 * the bounds are operand values, not whole objects.
 */
using dormeTix.Core.Properties;
using System;
using System.Globalization;
using System.Reflection;

namespace dormeTix.Core.ComponentModel
{
    public class PropertyRangeAttribute : ValueRangeAttribute
    {
        private string PropertyName { get; }

        public PropertyRangeAttribute(Type elementType, Type operandType, string propertyName, string minimum, string maximum)
            : base(elementType, operandType, minimum, maximum)
        {
            this.PropertyName = propertyName;
        }

        public override bool CompareRange(object obj, object minVal, object maxVal)
        {
            var info = ElementType.GetProperty(PropertyName, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty);
            // The property is looked up on every call, so a wrong name throws
            // InvalidOperationException only when a check runs.
            if (info == null)
                throw new InvalidOperationException(
                    string.Format(CultureInfo.CurrentCulture, Resources.PropertyNotFound,
                        ElementType.FullName, PropertyName));
            return base.CompareRange(info.GetValue(obj), minVal, maxVal);
        }
    }
}
