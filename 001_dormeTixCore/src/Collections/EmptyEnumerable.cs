/*
 * Provides an enumerable with no items. Its enumerator is the single shared empty enumerator, so
 * enumerating it allocates nothing.
 */
using System.Collections;
using System.Collections.Generic;

namespace dormeTix.Core.Collections
{
    public class EmptyEnumerable<T> : IEnumerable<T>
    {
        public static readonly EmptyEnumerable<T> Default = new EmptyEnumerable<T>();

        public IEnumerator<T> GetEnumerator() => EmptyEnumerator<T>.Default;
        /// <summary>
        /// The non-generic form forwards to the generic one, so both hand out the same shared
        /// instance.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
