/*
 * Callback with a name, its value, and the value used instead.
 */
namespace dormeTix.Core.Extensions
{
    public delegate void DefaultValueUsed(string name, object value, object usedValue);
}
