/*
 * Lets a property grid edit a [Flags] enum as one boolean sub-property per nonzero member instead
 * of offering standard values. The constructor checks for the Flags attribute once. When it is
 * present and a context exists, GetProperties returns an EnumFieldDescriptor for each nonzero
 * member. Each descriptor reads its bits from the boxed enum, writes the changed value into that
 * box, and then stores the box through the context's property descriptor so the owning object
 * receives it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace dormeTix.Core.ComponentModel
{
    public class FlagsEnumConverter : EnumConverter
    {
        private readonly bool hasFlags;

        public FlagsEnumConverter(Type type) : base(type)
        {
            // Non-enum types get false here and behave exactly like EnumConverter.
            this.hasFlags = type.IsEnum && type.GetCustomAttributes(typeof(FlagsAttribute), true).Length != 0;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Without a context there is no owning property to write changes back to, so the flag
            // view is offered only when a context exists.
            if (hasFlags && context != null)
            {
                Type type = value.GetType();
                string[] names = Enum.GetNames(type);
                Array values = Enum.GetValues(type);

                if (names != null)
                {
                    var propertyDescriptors = new PropertyDescriptorCollection(null);
                    for (int i = 0; i < names.Length; i++)
                    {
                        ulong fieldValue = Convert.ToUInt64(values.GetValue(i), CultureInfo.CurrentCulture);
                        // A zero member such as None has no bit to toggle, so it gets no entry.
                        // Composite members do get entries: with A=1, B=2 and AB=3, the value 1
                        // shows A as true and AB as false.
                        if (fieldValue != 0)
                        {
                            propertyDescriptors.Add(new EnumFieldDescriptor(type, names[i], fieldValue, context));
                        }
                    }

                    return propertyDescriptors;
                }
            }
            return base.GetProperties(context, value, attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            if (this.hasFlags && context != null)
            {
                return true;
            }
            return base.GetPropertiesSupported(context);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            if (this.hasFlags)
            {
                return false;
            }
            return base.GetStandardValuesSupported(context);
        }

        /// <summary>
        /// Its component is the boxed enum value itself, and its value is whether all of the
        /// member's bits are set.
        /// </summary>
        protected class EnumFieldDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            public override string Description
            {
                get
                {
                    // The text comes from a DescriptionAttribute on the enum member. It is null
                    // when the member has none.
                    var fieldInfo = ComponentType.GetField(Name);
                    if (fieldInfo == null) return null;
                    var descriptionAttr= fieldInfo.GetCustomAttribute<DescriptionAttribute>();
                    return descriptionAttr?.Description;
                }
            }

            /// <summary>
            /// RefreshProperties.Repaint redraws sibling entries after a toggle, because members
            /// that share bits can change together.
            /// </summary>
            private static readonly Attribute[] attributeArray = new Attribute[] { RefreshPropertiesAttribute.Repaint };
            private readonly ITypeDescriptorContext context;
            private readonly ulong fieldValue;

            public EnumFieldDescriptor(Type componentType, string name, ulong fieldValue, ITypeDescriptorContext context)
                : base(componentType, name, typeof(bool), attributeArray)
            {
                this.context = context;
                this.fieldValue = fieldValue;
            }

            public override object GetValue(object component)
            {
                // Example: the value 5 with fieldValue 4 gives 5 & 4 = 4, which is true. With
                // fieldValue 6 it gives 4, which is not 6, so false.
                return (Convert.ToUInt64(component, CultureInfo.CurrentCulture) & this.fieldValue) == this.fieldValue;
            }

            public override void SetValue(object component, object value)
            {
                ulong num;
                // Setting ORs all of the member's bits in, and clearing masks them all out.
                // Clearing 4 from 5 leaves 1, and setting AB=3 on 1 gives 3.
                if ((bool)value)
                {
                    num = (Convert.ToUInt64(component, CultureInfo.CurrentCulture) | this.fieldValue);
                }
                else
                {
                    num = (Convert.ToUInt64(component, CultureInfo.CurrentCulture) & ~this.fieldValue);
                }
                Type type = component.GetType();
                // This overwrites value__ inside the boxed enum through reflection, so the same
                // box now holds the new value.
                type.GetField("value__", BindingFlags.Instance | BindingFlags.Public).SetValue(component, Enum.ToObject(type, num));
                // Changing the box alone does not reach the owning object, so the box is assigned
                // back through the context's own property.
                context.PropertyDescriptor.SetValue(context.Instance, component);
            }

            public override bool ShouldSerializeValue(object component)
            {
                // The bit serializes only when it differs from the bit implied by the owning
                // property's DefaultValueAttribute.
                return (bool)GetValue(component) != GetDefaultValue();
            }

            public override void ResetValue(object component)
            {
                SetValue(component, GetDefaultValue());
            }

            public override bool CanResetValue(object component)
            {
                return ShouldSerializeValue(component);
            }

            private bool GetDefaultValue()
            {
                // The owning property is looked up by name, non-public included. With no property,
                // no DefaultValueAttribute or a null value, the default bit is false.
                string propertyName = context.PropertyDescriptor.Name;
                PropertyInfo info = context.PropertyDescriptor.ComponentType.GetProperty(propertyName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if(info == null)
                    return false;
                var dv = (DefaultValueAttribute)Attribute.GetCustomAttribute(info, typeof(DefaultValueAttribute));
                if (dv != null)
                {
                    object defaultValue = dv.Value;
                    if (defaultValue != null)
                    {
                        // Example: a default of 3 with fieldValue 2 gives 3 & 2 = 2, so the
                        // default is true.
                        return (Convert.ToUInt64(defaultValue, CultureInfo.CurrentCulture) & this.fieldValue) == this.fieldValue;
                    }
                }
                return false;
            }
        }
    }
}
