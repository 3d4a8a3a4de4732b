/*
 * Exposes the required "color" attribute of a configuration element as a System.Drawing.Color
 * value.
 */
using System.Configuration;
using System.Drawing;

namespace dormeTix.Core.Configurations
{
    public class ColorConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("color", IsRequired = true)]
        public Color Color => (Color)base["color"];
    }
}
