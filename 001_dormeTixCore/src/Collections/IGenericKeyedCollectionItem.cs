namespace dormeTix.Core.Collections
{
    /// <summary>
    /// Practical interface for keyed collection item
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    public interface IGenericKeyedCollectionItem<out TKey>
    {
        /// <summary>
        /// key
        /// </summary>
        TKey Key { get; }
    }
}
