namespace dormeTix.Core.ComponentModel
{
    /// <summary>
    /// Implemented by classes that create instances of a type.
    /// </summary>
    /// <typeparam name="T">the type of created instances</typeparam>
    public interface IFactory<T>
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        T Create();
    }
}
