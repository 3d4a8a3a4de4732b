/*
 * Caches up to capacity key/value pairs and evicts the least recently used pair when an Add goes
 * over that limit. A dictionary maps each key to its node in a linked list ordered from most
 * recent (first) to least recent (last). Add puts the new pair first and TryGetValue moves a found
 * pair to the front, so the last node is the one to evict.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Collections
{
    public class LRUDictionary<TKey, TValue>
    {
        private readonly int capacity;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> dict = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> list = new LinkedList<KeyValuePair<TKey, TValue>>();

        public LRUDictionary(int capacity)
        {
            this.capacity = capacity;
        }

        public int Count => dict.Count;

        public void Add(TKey key, TValue value)
        {
            var newNode = new LinkedListNode<KeyValuePair<TKey, TValue>>(new KeyValuePair<TKey, TValue>(key, value));
            // A duplicate key throws here, before the list is touched, so both structures stay in
            // step.
            dict.Add(key, newNode);
            list.AddFirst(newNode);

            // Example with capacity 2: adding A, B, C leaves C, B, A, and A is dropped. With
            // capacity 0 each Add immediately evicts the pair it just added.
            if (dict.Count > capacity)
            {
                dict.Remove(list.Last.Value.Key);
                list.RemoveLast();
            }
        }
        public bool TryGetValue(TKey key, [MaybeNullWhen(false)] out TValue value)
        {
            if (dict.TryGetValue(key, out LinkedListNode<KeyValuePair<TKey, TValue>> node))
            {
                // A hit counts as a use, so the node moves to the front unless it is already
                // there.
                if (!ReferenceEquals(node, list.First))
                {
                    list.Remove(node);
                    list.AddFirst(node);
                }
                value = node.Value.Value;
                return true;
            }
            value = default;
            return false;
        }
    }
}
