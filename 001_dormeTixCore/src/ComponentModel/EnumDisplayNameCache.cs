/*
 * Builds one static lookup per pair of enum type and attribute type, mapping each value to its
 * display name. The second class fixes the attribute type to EnumDisplayNameAttribute.
 */
using dormeTix.Core.Extensions;
using System.Collections.Generic;

namespace dormeTix.Core.ComponentModel
{
    public static class EnumDisplayNameCache<T, TAttribute> where TAttribute : EnumDisplayNameAttributeBase
    {
        static EnumDisplayNameCache()
        {
            ValueNames = new Dictionary<T, string>();

            // If T is not an enum, this throws during type initialization, because nothing
            // constrains T.
            var values = (T[])System.Enum.GetValues(typeof(T));
            for (int i = 0; i < values.Length; i++)
            {
                var name = ((System.Enum)(object)values[i]).GetDisplayName<TAttribute>();
                // Members whose display name is null are left out, so GetName returns the caller's
                // default for them. Aliases that share a value overwrite each other, and the last
                // named one wins.
                if (name != null)
                    ValueNames[values[i]] = name;
            }
        }

        public static string GetName(T value, string defaultName = null)
        {
            if (ValueNames.TryGetValue(value, out var name))
                return name;

            return defaultName;
        }

        private static readonly Dictionary<T, string> ValueNames;
    }

    public static class EnumDisplayNameCache<T>
    {
        public static string GetName(T value, string defaultName = null)
        {
            return EnumDisplayNameCache<T, EnumDisplayNameAttribute>.GetName(value, defaultName);
        }
    }
}
