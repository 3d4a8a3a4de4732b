/*
 * Adapts two delegates into an IEqualityComparer, so equality and hashing can be supplied inline
 * to hash-based collections. The caller keeps the two delegates consistent: any two items that
 * equals reports as equal must get the same hash code.
 */
using dormeTix.Core.Types;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Collections
{
    public class FuncEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly NullableEqualFunc<T> equals;
        private readonly Func<T, int> getHashCode;

        /// <summary>
        /// Same as the constructor, but returned as the interface type.
        /// </summary>
        public static IEqualityComparer<T> Create(NullableEqualFunc<T> equals, Func<T, int> getHashCode)
        {
            return new FuncEqualityComparer<T>(equals, getHashCode);
        }

        public FuncEqualityComparer(NullableEqualFunc<T> equals, Func<T, int> getHashCode)
        {
            this.equals = equals;
            this.getHashCode = getHashCode;
        }

        /// <summary>
        /// Null arguments go straight to the delegate, which decides how nulls compare.
        /// </summary>
        public bool Equals([AllowNull] T x, [AllowNull] T y) => equals.Invoke(x, y);
        public int GetHashCode(T obj) => getHashCode.Invoke(obj);
    }
}
