/*
 * Holds a display name behind a virtual, culture-aware lookup. The base lookup ignores the culture
 * and returns the constructor's string.
 */
using System;

namespace dormeTix.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.All)]
    public class EnumDisplayNameAttributeBase : Attribute
    {
        /// <summary>
        /// This goes through GetName with the current culture, so overriding GetName changes this
        /// value too.
        /// </summary>
        public string Name => GetName(System.Globalization.CultureInfo.CurrentCulture);
        public EnumDisplayNameAttributeBase(string name)
        {
            this.name = name;
        }

        public virtual string GetName(System.Globalization.CultureInfo culture)
        {
            return name;
        }

        private readonly string name;
    }
}
