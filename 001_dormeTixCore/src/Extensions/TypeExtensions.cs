/*
 * Reflection helpers that apply an object's DefaultValue and validation attributes to its
 * properties. ApplyDefaultValueAttributes sets every property that has a DefaultValue attribute,
 * or only those still at their type's default. ApplyValidationAttributes checks each property
 * against a ValidationAttribute found on it. On failure it either resets the property to its
 * DefaultValue and reports this through the DefaultValueUsed callback, or throws a
 * ValidationException. Default values are cloned through IDeepCloneable or ICloneable when they
 * support it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.Extensions
{
    public static class TypeExtensions
    {
        public static object GetDefaultValue(this Type type)
        {
            // Nullable<T> and reference types give null; other value types give a new zero value,
            // such as 0 for int.
            if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        /// <summary>
        /// DefaultValue属性の値をプロパティへ設定する
        /// </summary>
        public static void ApplyDefaultValueAttributes(this object obj, bool uninitializedOnly = false)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(obj))
            {
                // With uninitializedOnly, a property keeps its value unless it is null or equal to
                // its type's default, so an int of 0 or a false bool is overwritten but 5 is kept.
                if (!uninitializedOnly || !IsInitialized(obj, property))
                {
                    ApplyDefaultValueAttribute(obj, property, null, null);
                }
            }
        }

        /// <summary>
        /// 検証属性でプロパティを検証し、必要ならDefaultValue属性の値で置き換える
        /// </summary>
        public static void ApplyValidationAttributes(this object obj, bool useDefaultAttribute, DefaultValueUsed defaultValueUsed = null)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(obj))
            {
                var validation = property.Attributes[typeof(ValidationAttribute)] as ValidationAttribute;
                if (validation == null)
                {
                    continue;
                }
                var value = property.GetValue(obj);
                if (validation.IsValid(value))
                {
                    continue;
                }
                // Without useDefaultAttribute, or when the property has no DefaultValue attribute,
                // the invalid value ends the loop with an exception; properties handled earlier
                // keep any defaults already applied.
                if (!useDefaultAttribute || !ApplyDefaultValueAttribute(obj, property, defaultValueUsed, value))
                {
                    throw new ValidationException(validation.FormatErrorMessage(property.Name), validation, value);
                }
            }
        }

        private static bool ApplyDefaultValueAttribute(object obj, PropertyDescriptor prop, DefaultValueUsed defaultValueUsed, object value)
        {
            var defaultValue = prop.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
            if (defaultValue == null)
            {
                return false;
            }
            var newValue = CloneObject(defaultValue.Value);
            prop.SetValue(obj, newValue);
            defaultValueUsed?.Invoke(prop.Name, value, newValue);
            return true;
        }

        private static bool IsInitialized(object obj, PropertyDescriptor prop)
        {
            var value = prop.GetValue(obj);
            return value != null && !value.Equals(GetDefaultValue(prop.PropertyType));
        }

        [return: NotNullIfNotNull("obj")]
        private static object CloneObject(object obj)
        {
            if (obj == null)
            {
                return obj;
            }
            if (obj is IDeepCloneable deepCloneable)
            {
                return deepCloneable.DeepClone();
            }
            if (obj is ICloneable cloneable)
            {
                return cloneable.Clone();
            }
            return obj;
        }
    }
}
