/*
 * Base for configuration sections that can be loaded from and saved to standalone XML files or
 * strings, apart from the application configuration file. LoadXml skips the XML declaration,
 * doctype and comments up to the first element and checks its name. It then steps back onto that
 * element with Unread and lets the framework deserialize the section; errors the framework only
 * records are raised afterwards as one ConfigurationErrorsException. As in
 * ConfigurationElementBase, PostDeserialize replaces absent required child elements with the value
 * from OnRequiredPropertyNotFound.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Text;
using System.Xml;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Configurations
{
    public abstract class ConfigurationSectionBase : ConfigurationSection
    {
        /// <summary>
        /// Hands each CustomConfigurationElement property the custom attributes declared on it
        /// through Init, both on a separate instance of the property's type and on the element the
        /// section itself returns.
        /// </summary>
        protected ConfigurationSectionBase()
        {
            foreach (var property in GetType().GetProperties())
            {
                // Mono takes an element's property list when it makes the element, so Init runs
                // first on an instance of its own: what it adds to the type's properties is then
                // in the list of the element that the section makes below.
                if (typeof(CustomConfigurationElement).IsAssignableFrom(property.PropertyType))
                {
                    ((CustomConfigurationElement)Activator.CreateInstance(property.PropertyType)).Init(property.GetCustomAttributes(false));
                }
                if (property.GetValue(this, null) is CustomConfigurationElement element)
                {
                    element.Init(property.GetCustomAttributes(false));
                }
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

        /// <summary>
        /// XMLから設定セクションを読み込む
        /// </summary>
        public static T LoadXml<T>(ConfigXmlReader reader, string rootNodeName) where T : ConfigurationSectionBase, new()
        {
            try
            {
                // Whitespace nodes are dropped, so only elements, comments, the doctype and the
                // declaration reach the switch below; any other node before the root is an error.
                reader.WhitespaceHandling = WhitespaceHandling.None;
                var found = false;
                while (!found && reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            found = true;
                            break;
                        case XmlNodeType.Comment:
                        case XmlNodeType.DocumentType:
                        case XmlNodeType.XmlDeclaration:
                            break;
                        default:
                            throw new ConfigurationErrorsException(string.Format(Resources.UnrecognizedElement, reader.Name), reader);
                    }
                }
                // Fails both for a document without any element and for a root element with
                // another name.
                if (!found || reader.Name != rootNodeName)
                {
                    throw new ConfigurationErrorsException(string.Format(Resources.NoValidRootTag, rootNodeName), reader);
                }
                // Read has already consumed the root element, so it is pushed back for
                // DeserializeSection to read again.
                reader.Unread();
                var section = new T();
                ConfigurationSectionBase sectionBase = section;
                sectionBase.Reset(null);
                sectionBase.DeserializeSection(reader);
                var error = sectionBase.GetError();
                if (error != null)
                {
                    throw error;
                }
                return section;
            }
            catch (ConfigurationException)
            {
                // Configuration exceptions pass through unchanged; any other failure is wrapped so
                // that it carries the reader's file name and line.
                throw;
            }
            catch (Exception e)
            {
                throw new ConfigurationErrorsException(e.Message, reader);
            }
        }

        public static T LoadXml<T>(string fileName, string rootNodeName) where T : ConfigurationSectionBase, new()
        {
            using (var reader = new ConfigXmlReader(fileName))
            {
                return LoadXml<T>(reader, rootNodeName);
            }
        }

        /// <summary>
        /// Reads a section from XML text held in a string, with the same checks as loading from a
        /// file.
        /// </summary>
        public static T LoadFromString<T>(string s, string rootNodeName) where T : ConfigurationSectionBase, new()
        {
            using (var stringReader = new StringReader(s))
            using (var reader = new ConfigXmlReader("", stringReader))
            {
                return LoadXml<T>(reader, rootNodeName);
            }
        }

        /// <summary>
        /// Turns the errors the framework collected during deserialization into one exception built
        /// from the first of them, keeping its message, file name and line; returns null when there
        /// are none.
        /// </summary>
        private ConfigurationErrorsException GetError()
        {
            var errors = new ArrayList();
            try
            {
                ListErrors(errors);
            }
            catch (NotImplementedException)
            {
                // Mono keeps no list: its deserialization throws each error as it meets it.
                return null;
            }
            if (errors.Count == 0)
            {
                return null;
            }
            var first = (ConfigurationException)errors[0];
            return new ConfigurationErrorsException(first.BareMessage, first, first.Filename, first.Line);
        }

        /// <summary>
        /// 設定セクションをXMLファイルへ保存する
        /// </summary>
        public void SaveXml(string fileName, string rootNodeName)
        {
            // A null Encoding makes XmlTextWriter write UTF-8 and leave the encoding attribute out
            // of the declaration.
            var writer = new XmlTextWriter(fileName, (Encoding)null)
            {
                Formatting = Formatting.Indented
            };
            using (writer)
            {
                writer.WriteStartDocument();
                // Writes the section as an element named rootNodeName; disposing the writer closes
                // the file.
                SerializeToXmlElement(writer, rootNodeName);
            }
        }

        /// <summary>
        /// Fetches a section from the application configuration by name, throwing a
        /// ConfigurationErrorsException when it is not defined.
        /// </summary>
        public static T GetSection<T>(string sectionName)
        {
            var section = (T)ConfigurationManager.GetSection(sectionName);
            if (section == null)
            {
                throw new ConfigurationErrorsException(string.Format(Resources.ConfigurationSectionNotDefined, sectionName));
            }
            return section;
        }
    }
}
