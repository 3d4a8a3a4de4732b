/*
 * Compares key/value pairs by both key and value with the default comparers, so pairs can serve as
 * set members or dictionary keys by value.
 */
using System.Collections.Generic;

namespace dormeTix.Core.Collections
{
    public class KeyValueEqualityComparer<TKey, TValue> : IEqualityComparer<KeyValuePair<TKey, TValue>>
    {
        public static readonly KeyValueEqualityComparer<TKey, TValue> Default = new KeyValueEqualityComparer<TKey, TValue>();

        private readonly EqualityComparer<TKey> keyComparer = EqualityComparer<TKey>.Default;
        private readonly EqualityComparer<TValue> valueComparer = EqualityComparer<TValue>.Default;

        public bool Equals(KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y)
            => keyComparer.Equals(x.Key, y.Key) && valueComparer.Equals(x.Value, y.Value);
        /// <summary>
        /// Hashes both parts together, so pairs that Equals accepts hash alike. Pairs with the same
        /// key but different values usually land in different buckets.
        /// </summary>
        public int GetHashCode(KeyValuePair<TKey, TValue> obj) => System.HashCode.Combine(obj.Key, obj.Value);
    }
}
