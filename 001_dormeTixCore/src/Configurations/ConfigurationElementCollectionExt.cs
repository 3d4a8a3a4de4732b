/*
 * Configuration collections that can themselves be items of another collection, and a typed base
 * for them whose items need not carry a key of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Configurations
{
    public abstract class ConfigurationElementCollectionExt : ConfigurationElementCollection, IConfigurationElement
    {
        /// <summary>
        /// By default a collection's key is the collection instance itself.
        /// </summary>
        public virtual object ElementKey => this;
    }

    public abstract class ConfigurationElementCollectionExtBase<T> : ConfigurationElementCollectionExt, IEnumerable<T>
        where T : ConfigurationElement, new()
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        /// <summary>
        /// Items implementing IConfigurationElement are keyed by their ElementKey; any other item
        /// is used as its own key.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            if (element is IConfigurationElement configurationElement)
            {
                return configurationElement.ElementKey;
            }
            return element;
        }

        /// <summary>
        /// Same typed enumeration as in ConfigurationElementCollectionBase: the cast to T happens
        /// per item.
        /// </summary>
        public new IEnumerator<T> GetEnumerator()
        {
            IEnumerator enumerator = base.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    yield return (T)enumerator.Current;
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }

        public T this[int index] => (T)BaseGet(index);

        [return: MaybeNull]
        public T GetChildElement(object key)
        {
            return (T)BaseGet(key);
        }

        public new object this[string key] => base[key];
    }
}
