using System;
using dormeTix.Core.ComponentModel;

namespace dormeTix.Core.Extensions
{
    public static class EnumExtension
    {
        /// <summary>
        /// The Name of the member's TAttribute, or null when the value is not a named member or has
        /// no such attribute.
        /// </summary>
        public static string GetDisplayName<TAttribute>(this Enum value) where TAttribute : EnumDisplayNameAttributeBase
        {
            var name = Enum.GetName(value.GetType(), value);
            if (name == null)
                return null;
            var field = value.GetType().GetField(name);
            return (Attribute.GetCustomAttribute(field, typeof(TAttribute)) as TAttribute)?.Name;
        }
    }
}
