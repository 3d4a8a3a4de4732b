using System.Diagnostics.CodeAnalysis;



namespace dormeTix.Core.Collections
{
    /// <summary>
    /// Synchronized LRU dictionary
    /// </summary>
    public class SynchronizedLRUDictionary<TKey, TValue> 
        where TKey : notnull
    {
        #region Vars
        private readonly LRUDictionary<TKey, TValue> dict;
        private readonly object syncObj = new object();
        #endregion

        #region Public Properties
        /// <summary>
        /// The object used for synchronization access.
        /// </summary>
        public object SyncRoot { get => syncObj; }
        #endregion

        #region ctor
        /// <summary>
        /// constructor with initial capacity.
        /// </summary>
        /// <param name="capacity">the initial capacity of internal dictionary.</param>
        /// <remarks>
        /// If the number of entries exceeds the size of the initial capacity,
        /// the oldest entry in the dictionary will be automatically deleted.
        /// </remarks>
        public SynchronizedLRUDictionary(int capacity)
        {
            // The capacity is passed straight to LRUDictionary, and that class enforces it.
            dict = new LRUDictionary<TKey, TValue>(capacity);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds an entry.<br/>
        /// If the number of entries exceeds the size of the initial capacity,
        /// the oldest entry in the dictionary will be automatically deleted.<br/>
        /// non-reentrant function.<br/>
        /// It will block the processing of other threads while doing processing.
        /// </summary>
        /// <param name="key">the key to add</param>
        /// <param name="value">the value to add</param>
        public void Add(TKey key, TValue value)
        {
            lock (syncObj)
            {
                dict.Add(key, value);
            }
        }

        /// <summary>
        /// gets the value by the specified key.<br/>
        /// non-reentrant function.<br/>
        /// It will block the processing of other threads while doing processing.
        /// </summary>
        /// <param name="key">the key</param>
        /// <param name="value">the value corresponding to the key.
        /// If the key is not exist, it receives null.</param>
        /// <returns>true if the key exists; otherwise false.</returns>
        public bool TryGetValue(TKey key, [MaybeNullWhen(false)] out TValue value)
        {
            lock (syncObj)
            {
                // A lookup can change the recency order, so it is locked like a write.
                return dict.TryGetValue(key, out value);
            }
        }
        #endregion
    }
}
