/*
 * Filters an array into a new one: items the predicate rejects are kept, in their original order.
 */
using System;
using System.Collections.Generic;

namespace dormeTix.Core.Extensions
{
    public static class ArrayExtension
    {
        /// <summary>
        /// 条件に合う要素を除いた新しい配列を返す。元の配列は変更しない
        /// </summary>
        public static T[] RemoveAll<T>(this T[] array, Func<T, bool> predicate)
        {
            // The capacity is the input length, the most that can be kept, so the list never
            // regrows.
            var list = new List<T>(array.Length);
            foreach (var item in array)
            {
                if (!predicate(item))
                    list.Add(item);
            }
            return list.ToArray();
        }
    }
}
