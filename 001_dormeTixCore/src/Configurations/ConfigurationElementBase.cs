using System.Configuration;

namespace dormeTix.Core.Configurations
{
    public abstract class ConfigurationElementBase : ConfigurationElement, IConfigurationElement
    {
        public abstract object ElementKey { get; }

        protected override void PostDeserialize()
        {
            // Base deserialization must run first so that IsPresent reflects what was actually
            // read.
            base.PostDeserialize();
            ProcessMissingElements(this);
        }

        /// <summary>
        /// 必須の子要素が無い場合はOnRequiredPropertyNotFoundの値で補う
        /// </summary>
        private void ProcessMissingElements(ConfigurationElement element)
        {
            foreach (PropertyInformation property in element.ElementInformation.Properties)
            {
                if (!(property.Value is ConfigurationElement child))
                {
                    continue;
                }
                // A missing required child is replaced by the OnRequiredPropertyNotFound result,
                // which by default throws. Present children are checked recursively; replaced ones
                // are not.
                if (property.IsRequired && !child.ElementInformation.IsPresent)
                {
                    property.Value = OnRequiredPropertyNotFound(property.Name);
                }
                else
                {
                    ProcessMissingElements(child);
                }
            }
        }
    }
}
