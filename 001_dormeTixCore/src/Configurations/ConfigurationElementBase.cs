/*
 * Base for keyed configuration elements that fill in missing required values after
 * deserialization. Required attributes that are absent from the XML are collected before the
 * framework reads the element, and each is then set from OnRequiredPropertyNotFound.
 * PostDeserialize then walks the child elements recursively and does the same for required child
 * elements that were not present.
 */
using System.Configuration;
using System.Linq;
using System.Xml;

namespace dormeTix.Core.Configurations
{
    public abstract class ConfigurationElementBase : ConfigurationElement, IConfigurationElement
    {
        /// <summary>
        /// Key that ConfigurationElementCollectionBase uses to look this element up in its
        /// collection.
        /// </summary>
        public abstract object ElementKey { get; }

        protected override void DeserializeElement(XmlReader reader, bool serializeCollectionKey)
        {
            // Mono does not check required attributes itself, so the missing ones are noted before
            // reading and go to OnRequiredPropertyNotFound after it.
            var missing = Properties.Cast<ConfigurationProperty>()
                .Where(p => !serializeCollectionKey && p.IsRequired && !typeof(ConfigurationElement).IsAssignableFrom(p.Type) && reader.GetAttribute(p.Name) == null)
                .ToList();
            // The attribute check above runs while the reader is still on this element's start
            // tag; nothing is collected while a collection key is being deserialized.
            base.DeserializeElement(reader, serializeCollectionKey);
            foreach (var property in missing)
            {
                this[property] = OnRequiredPropertyNotFound(property.Name);
            }
        }

        protected override void PostDeserialize()
        {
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
