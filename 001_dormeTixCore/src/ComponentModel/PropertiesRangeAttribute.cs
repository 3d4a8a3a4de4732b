/*
 * Range check for composite objects that compares them one named property at a time, in the given
 * order, and hands each single comparison to ValueRangeAttribute. CompareOperands orders two
 * objects by the first property whose comparison is nonzero. CompareRange requires every property
 * to pass the base range check against the same property of the minimum and maximum objects. With
 * an empty name list, objects compare equal and always pass.
 */
using dormeTix.Core.Properties;
using System;
using System.Globalization;
using System.Reflection;

namespace dormeTix.Core.ComponentModel
{
    public class PropertiesRangeAttribute : ValueRangeAttribute
    {
        private string[] PropertyNames { get; }

        public PropertiesRangeAttribute(Type elementType, string[] propertyNames, string minimum, string maximum)
            :base(elementType, elementType, minimum, maximum)
        {
            PropertyNames = propertyNames;
        }

        public override int CompareOperands(object x, object y)
        {
            // Example: with names {Major, Minor}, x = (1,5) and y = (1,7), Major gives 0, so the
            // base result for 5 against 7 is returned.
            foreach (string propertyName in PropertyNames)
            {
                var info = ElementType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty);
                // The name is resolved on each call, so a missing property throws only when a
                // comparison runs, not at construction.
                if (info == null)
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Resources.PropertyNotFound, 
                            ElementType.FullName, propertyName));
                int result = base.Compare(info.GetValue(x), info.GetValue(y));
                if (result != 0)
                    return result;
            }
            return 0;
        }

        public override bool CompareRange(object obj, object minVal, object maxVal)
        {
            // Bounds apply to each property separately, not in order of precedence. With min (0,0)
            // and max (2,5), the value (1,9) is also judged on 9 against 0 and 5.
            foreach (string propertyName in PropertyNames)
            {
                var info = ElementType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty);
                if (info == null)
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Resources.PropertyNotFound,
                            ElementType.FullName, propertyName));
                if (!base.CompareRange(info.GetValue(obj), info.GetValue(minVal), info.GetValue(maxVal)))
                    return false;
            }
            return true;
        }
    }
}
