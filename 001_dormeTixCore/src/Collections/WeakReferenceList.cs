using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Collections
{
    /// <summary>
    /// represents a simple generic list that holds weak references to items of some class
    /// </summary>
    /// <typeparam name="T">A class which can be referenced weakly</typeparam>
    public class WeakReferenceList<T> : IEnumerable<T>
    {
        #region Vars
        /// <summary>
        /// All list access takes this lock, except GetEnumerator.
        /// </summary>
        object syncRoot = new object();
        List<WeakReference> list = new List<WeakReference>();
        #endregion

        #region Properties
        /// <summary>
        /// object for synchronization
        /// </summary>
        public object SyncRoot { get => syncRoot; }

        /// <summary>
        /// count of list items
        /// </summary>
        /// <remarks>
        /// there might be not-alive references included in the value
        /// </remarks>
        public int Count { get { lock (SyncRoot) return list.Count; } }

        /// <summary>
        /// A generic indexer used to access list items
        /// </summary>
        /// <remarks>
        /// if the item has already been collected then value is null
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">index is out of valid range</exception>
        public T this[int index]
        {
            [return: MaybeNull]
            get
            {
                lock (SyncRoot)
                {
                    // The Target is read only once, because the object can be collected between
                    // two reads.
                    return (T)(list[index].Target);
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// adds new item at the end of a list
        /// </summary>
        /// <param name="item"></param>
        /// <exception cref="ArgumentNullException"> if item==null</exception>
        public void Add([DisallowNull] T item)
        {
            // A weak reference to null would look exactly like a collected entry.
            if (item == null)
                throw new ArgumentNullException("item");

            lock (SyncRoot)
            {
                list.Add(new WeakReference(item));
            }
        }

        /// <summary>
        /// checks whole list for not-referenced objects and removes their WeakReference instances
        /// </summary>
        public void RemoveDeadReferences()
        {

            lock (SyncRoot)
            {
                // The loop walks backwards so RemoveAt does not shift entries still to be checked.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (list[i].Target == null)
                        list.RemoveAt(i);
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// This must be called under the lock. It drops every dead entry it passes, so it changes
        /// Count, and it returns the first index that is reference-equal to item, or -1.
        /// </summary>
        private int FindWeakReference(object item)
        {
            int index = -1;
            for (int i = 0; i < list.Count; i++)
            {
                object? t = list[i].Target;
                if (t != null)
                {
                    if (index < 0 && item == t)
                        index = i;
                }
                else
                {
                    list.RemoveAt(i);
                    // After a removal, i is stepped back so the entry that shifted into slot i is
                    // not skipped.
                    i--;
                }
            }
            return index;
        }
        #endregion

        #region WeakReferenceList Members

        /// <summary>
        /// adds new item to a list if it doesn't already exists
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true if item has been added, false if item already exists</returns>
        public bool AddNew([DisallowNull] T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            lock (SyncRoot)
            {
                // Dead entries were already pruned, so this index is still valid for the add that
                // follows.
                if (FindWeakReference(item) >= 0)
                    return false;

                list.Add(new WeakReference(item));
                return true;
            }
        }

        /// <summary>
        /// removes the WeakReference instance for a given item and returns true if it has been found
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(T item)
        {
            lock (SyncRoot)
            {
                int i = FindWeakReference(item);
                if (i < 0)
                    return false;

                // The index is valid here because FindWeakReference pruned the list and the lock
                // is still held.
                list.RemoveAt(i);
                return true;
            }
        }

        /// <summary>
        /// checks concrete item for the reference validity and returns true if it's being referenced
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(T item)
        {
            lock (SyncRoot)
            {
                return FindWeakReference(item) >= 0;
            }
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// returns enumerator for a list
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            // This runs without the lock, so a change from another thread during enumeration can
            // skip or repeat items. Collected items are left out.
            for (int i = 0; i < list.Count; i++)
            {
                object? t = list[i].Target;
                if (t != null)
                    yield return (T)t;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }



        #endregion
    }
}
