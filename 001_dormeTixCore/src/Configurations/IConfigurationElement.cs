namespace dormeTix.Core.Configurations
{
    /// <summary>
    /// Implemented by classes that can be a member of ConfigurationElement.XXXXCollection
    /// </summary>
    public interface IConfigurationElement
    {
        /// <summary>
        /// keyed object
        /// </summary>
        object ElementKey { get; }
    }
}
