using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Extensions
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// キーに対応する値を返す。キーが無ければ型の既定値を返す
        /// </summary>
        [return: MaybeNull]
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key)
        {
            return dic.TryGetValue(key, out var value) ? value : default;
        }

        /// <summary>
        /// キーに対応する値を返す。キーが無ければ defaultValue を返す
        /// </summary>
        [return: NotNullIfNotNull("defaultValue")]
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, TValue defaultValue)
        {
            return dic.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// 条件に合う要素をすべて削除し、削除した数を返す
        /// </summary>
        public static int RemoveAll<TKey, TValue>(this Dictionary<TKey, TValue> dic, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            // The predicate runs once per entry, before anything is removed, so it may have side
            // effects such as logging.
            var keys = new List<TKey>();
            foreach (var pair in dic)
            {
                if (predicate(pair))
                    keys.Add(pair.Key);
            }
            foreach (var key in keys)
                dic.Remove(key);
            return keys.Count;
        }
    }
}
