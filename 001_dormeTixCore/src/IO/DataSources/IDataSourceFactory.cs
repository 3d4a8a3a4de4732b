namespace dormeTix.Core.IO.DataSources
{
    /// <summary>
    /// An interface provides methods that is factory of data source.
    /// </summary>
    public interface IDataSourceFactory
    {
        /// <summary>
        /// Returns null when the type name is not one this factory creates.
        /// </summary>
        IDataSource? Create(string typeName, string value);
    }
}
