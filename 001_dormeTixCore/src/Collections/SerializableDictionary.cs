/*
 * A Dictionary that also implements IXmlSerializable. Inside the enclosing element it writes one
 * Item per entry, with a Key child and a Value child, each produced by an XmlSerializer built for
 * TKey or TValue. ReadXml expects the reader to sit on the enclosing element and reads the same
 * shape back into this instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using dormeTix.Core.Properties;

namespace dormeTix.Core.Collections
{
    /// <summary>
    /// XML serializable generic dictionary
    /// </summary>
    [Serializable()]
    [XmlRoot("Dictionary")]
    public class SerializableDictionary<TKey, TValue> 
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region ctor

        public SerializableDictionary()
        {

        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
        {

        }

        /// <summary>
        /// Passes runtime serialization data straight to the base Dictionary.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns no schema.
        /// </summary>
        public XmlSchema GetSchema() => null;

        /// <summary>
        /// Read xml contents
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // New serializers are built on every call, for both reading and writing.
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // An empty enclosing element such as <Dictionary/> has no end tag, so the method
            // returns once the start tag is consumed; a later ReadEndElement would fail.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

        	while (reader.NodeType != XmlNodeType.EndElement)
        	{
                reader.ReadStartElement("Item");
                reader.ReadStartElement("Key");
        		object? keyValue = keySerializer.Deserialize(reader);
                // Dictionary keys cannot be null, so a key that deserializes to null stops the
                // read with an exception.
                if (keyValue == null)
                    throw new SerializationException(Resources.KeyCannotBeNull);
                TKey key = (TKey)keyValue;
                reader.ReadEndElement();
                reader.ReadStartElement("Value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // The indexer is used instead of Add, so a repeated key does not throw; the last
                // value read for it wins.
                this[key] = value;
                reader.ReadEndElement();
                // Skips whitespace so the loop test sees either the next Item or the closing tag
                // of the enclosing element.
                reader.MoveToContent();
        	}
            reader.ReadEndElement();
        }

        /// <summary>
        /// Write xml contents
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Only the Item elements are written; the enclosing element is not written here, which
            // matches ReadXml's expectation that it is already positioned on it.
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("Item");

                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
