/*
 * Implements an enumerator over no items: MoveNext returns false and reading Current throws, so
 * one stateless instance can serve every caller.
 */
using System.Collections;
using System.Collections.Generic;

namespace dormeTix.Core.Collections
{
    public sealed class EmptyEnumerator<T> : IEnumerator<T>
    {
        public static readonly EmptyEnumerator<T> Default = new EmptyEnumerator<T>();

        public T Current => throw new System.InvalidOperationException();
        object IEnumerator.Current => Current;

        public bool MoveNext() => false;
        /// <summary>
        /// There is no position to rewind and no resource to release, so Reset and Dispose do
        /// nothing.
        /// </summary>
        public void Reset() { }
        public void Dispose() { }
    }
}
