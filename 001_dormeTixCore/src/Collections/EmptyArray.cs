/*
 * Holds one shared zero-length array for each element type, taken from Array.Empty.
 */
using System;

namespace dormeTix.Core.Collections
{
    [Obsolete("EmptyArray <T> is obsolete. Use Array.Empty <T>")]
    public static class EmptyArray<T>
    {
        public static readonly T[] Default = Array.Empty<T>();
    }
}
