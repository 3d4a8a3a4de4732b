/*
 * Supplies an object's property descriptors sorted in the order Type.GetProperties reports its
 * public properties, rather than the collection's default order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace dormeTix.Core.ComponentModel
{
    public class DefinitionOrderTypeConverter : TypeConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var properties = TypeDescriptor.GetProperties(value, attributes);
            var type = value.GetType();
            var list = new List<string>();
            foreach (var property in type.GetProperties())
                list.Add(property.Name);
            // Sort puts the named descriptors first, in array order. Descriptors not in the list,
            // such as ones added by a type description provider, follow in the default order.
            return properties.Sort(list.ToArray());
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
