using System.ComponentModel.Design;

namespace dormeTix.Core.IO.DataSources
{
    /// <summary>
    /// An interface provides the context used when a data source is created.
    /// </summary>
    public interface ICreateDataSourceContext
    {
        /// <summary>
        /// Gets arguments as a string.
        /// </summary>
        string[] Args { get; }

        /// <summary>
        /// Gets the first of the argument or null if Args property
        /// is null or empty array.
        /// </summary>
        string Arg0 { get; }

        /// <summary>
        /// If the method Create() was called by itself, CallDepth returns the depth to detect infinite loop.
        /// </summary>
        int CallDepth { get; }

        /// <summary>
        /// A nested create passes the args through the context, so CallDepth can grow.
        /// </summary>
        IDataSource? Create(string[] args);
    }
}
