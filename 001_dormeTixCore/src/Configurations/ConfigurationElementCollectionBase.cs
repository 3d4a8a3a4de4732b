/*
 * Typed base for configuration collections whose items are created with new T() and keyed by their
 * ElementKey. It adds typed enumeration, index access and key lookup over the untyped
 * ConfigurationElementCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Configurations
{
    public abstract class ConfigurationElementCollectionBase<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : ConfigurationElement, IConfigurationElement, new()
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((T)element).ElementKey;
        }

        /// <summary>
        /// Hides the untyped enumerator so foreach yields T directly; the finally block disposes
        /// the inner enumerator if it is disposable, even when the loop stops early.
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
