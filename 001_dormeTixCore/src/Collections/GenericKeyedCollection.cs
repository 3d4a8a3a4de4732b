/*
 * Keeps items in insertion order while indexing them by the key each item reports, and reads and
 * writes the collection as XML. GetKeyForItem takes the key from the item itself, so the base
 * KeyedCollection does the indexing, and TryGetValue and GetValue add lookups that do not throw on
 * a missing key. On XML input each child element is deserialized with XmlSerializer as one item
 * and added. On output each item is serialized in turn.
 */
using dormeTix.Core.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace dormeTix.Core.Collections
{
    public class GenericKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>, IXmlSerializable where TItem : IGenericKeyedCollectionItem<TKey>
    {
        public GenericKeyedCollection() : base() { }
        public GenericKeyedCollection(IEqualityComparer<TKey> comparer) : base(comparer) { }
        /// <summary>
        /// Copies the comparer and the items. A null source passes a null comparer, so the base
        /// falls back to the default comparer and no items are added.
        /// </summary>
        public GenericKeyedCollection(GenericKeyedCollection<TKey, TItem> source) : this(source?.Comparer, source) { }
        public GenericKeyedCollection(IList<TItem> list) : this(null, list) { }
        public GenericKeyedCollection(IEqualityComparer<TKey> comparer, IList<TItem> list) : base(comparer)
        {
            // A null list leaves the collection empty. A duplicate key makes Add throw partway
            // through the copy.
            if (list != null)
                foreach (TItem item in list)
                    Add(item);
        }

        protected override TKey GetKeyForItem(TItem item) => item.Key;

        public bool TryGetValue(TKey key, [MaybeNullWhen(false)] out TItem item)
        {
            if (key is null)
                throw new ArgumentNullException(nameof(key));

            // The base class may not have built its lookup dictionary yet, for example while the
            // collection is empty. In that case a linear scan with the same comparer gives the
            // same answer.
            IDictionary<TKey, TItem> dictionary = Dictionary;
            if (dictionary != null)
                return dictionary.TryGetValue(key, out item);

            IEqualityComparer<TKey> comparer = Comparer;
            foreach (TItem itemInList in this)
            {
                if (comparer.Equals(itemInList.Key, key))
                {
                    item = itemInList;
                    return true;
                }
            }

            item = default;
            return false;
        }
        [return: MaybeNull]
        public TItem GetValue(TKey key) => TryGetValue(key, out TItem val) ? val : default;
        [return: MaybeNull]
        public TItem GetValue(TKey key, TItem defaultVal) => TryGetValue(key, out TItem val) ? val : defaultVal;

        public XmlSchema GetSchema() => null;

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TItem));
            // This has to be read before ReadStartElement moves the reader. An empty element such
            // as <Items/> has no end tag, so ReadEndElement must be skipped for it.
            bool isEmpty = reader.IsEmptyElement;

            reader.ReadStartElement();
            if (isEmpty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                var item = (TItem)valueSerializer.Deserialize(reader);

                // An item without a key cannot be indexed, so both a null item and a null key
                // reject the input.
                if (item is null || item.Key is null)
                    throw new SerializationException(Resources.KeyCannotBeNull);

                Add(item);
                // Skips whitespace and comments so the loop test sees either the next item element
                // or the closing tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TItem));

            foreach (TItem item in this)
                valueSerializer.Serialize(writer, item);
        }
    }
}
