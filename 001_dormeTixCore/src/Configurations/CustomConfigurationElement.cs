/*
 * Configuration element that receives, through Init, the custom attributes of the property holding
 * it.
 */
using System.Configuration;

namespace dormeTix.Core.Configurations
{
    public abstract class CustomConfigurationElement : ConfigurationElement
    {
        public abstract void Init(object[] attributes);
    }
}
