/*
 * Two node colours for the tree nodes, stored as a single byte.
 */
namespace dormeTix.Core.Collections
{
    internal enum Color : byte
    {
        Red,
        Black
    }
}
