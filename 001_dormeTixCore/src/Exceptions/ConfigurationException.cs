/*
 * Configuration exception whose message can carry, in parentheses, a description and the line of
 * the offending LINQ to XML node. The static factories build the message from a resource format
 * for a bad attribute value, a missing attribute, an out-of-range value, a missing element or an
 * undefined name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Exceptions
{
    [Serializable]
    public class ConfigurationException : Exception
    {
        /// <summary>
        /// 行番号と説明を括弧付きの補足情報にする
        /// </summary>
        private static string AdditionalInfo(XObject xobj, string description)
        {
            string lineText = null;
            if (xobj != null)
            {
                IXmlLineInfo lineInfo = xobj;
                // A node without line information gives an empty text here, so only the
                // description remains.
                lineText = lineInfo.HasLineInfo() ? string.Format("line {0}", lineInfo.LineNumber) : "";
            }
            if (string.IsNullOrEmpty(description) && string.IsNullOrEmpty(lineText))
            {
                return "";
            }
            return "(" + description + (!string.IsNullOrEmpty(description) && !string.IsNullOrEmpty(lineText) ? " " : "") + lineText + ")";
        }

        /// <summary>
        /// The parenthesised part is appended directly after the message, with no separator.
        /// </summary>
        public ConfigurationException(string message, XObject xobj, string description) : base(message + AdditionalInfo(xobj, description))
        {
        }

        public static ConfigurationException UnrecognizedAttribute(XObject xobj, string name, string value, Type type, string description)
        {
            return new ConfigurationException(string.Format(Resources.InvalidAttributeValue, name, value, type.Name), xobj, description);
        }

        public static ConfigurationException AttributeNotFound(XObject xobj, string name, string description)
        {
            return new ConfigurationException(string.Format(Resources.AttributeNotFound, name), xobj, description);
        }

        public static ConfigurationException InvalidAttributeRange(XObject xobj, string name, string value, string description)
        {
            return new ConfigurationException(string.Format(Resources.AttributeValueOutOfRange, name, value), xobj, description);
        }

        public static ConfigurationException ElementNotFound(XObject xobj, string name, string description)
        {
            return new ConfigurationException(string.Format(Resources.ElementNotFound, name), xobj, description);
        }

        /// <summary>
        /// Unlike the other factories, this one takes no node or description, so the message is
        /// only the formatted resource text.
        /// </summary>
        public static ConfigurationException IsNotDefined(string name)
        {
            return new ConfigurationException(string.Format(Resources.IsNotDefined, name));
        }

        public ConfigurationException()
        {
        }

        public ConfigurationException(string message) : base(message)
        {
        }

        public ConfigurationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
