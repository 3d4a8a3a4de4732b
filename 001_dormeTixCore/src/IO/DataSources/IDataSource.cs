using System.IO;
using dormeTix.Core.Transactions;

namespace dormeTix.Core.IO.DataSources
{
    /// <summary>
    /// The interface implemented by classes that provides a data source.
    /// </summary>
    public interface IDataSource : ITransaction
    {
        /// <summary>
        /// Gets the value indicating whether edit operation is supported.
        /// </summary>
        bool EditSupported { get; }

        /// <summary>
        /// Gets the value indicating whether it can reload the data.
        /// </summary>
        bool Reloadable { get; }

        /// <summary>
        /// Gets a resource for input operation.
        /// </summary>
        /// <returns>Stream object for input, null on failed.</returns>
        /// <param name="dataKey">A data key for choosing a resource. Null is default key.</param>
        Resource? GetInputStream(object? dataKey = null);

        /// <summary>
        /// Close this instance and release all resources used.
        /// </summary>
        void Close();

        /// <summary>
        /// Locks the instance.
        /// </summary>
        /// <param name="dataKey"></param>
        /// <returns></returns>
        bool Lock(object? dataKey = null);

        /// <summary>
        /// Locks the instance.
        /// </summary>
        /// <param name="dataKey"></param>
        /// <returns></returns>
        DataSourceLockInfo? LockEx(object? dataKey = null);

        /// <summary>
        /// Unlocks the instance.
        /// </summary>
        /// <param name="dataKey"></param>
        void Unlock(object? dataKey = null);

        /// <summary>
        /// Unlocks the instance locked completely.
        /// </summary>
        void UnlockAll();

        /// <summary>
        /// Gets an output stream for output operation.
        /// </summary>
        /// <param name="dataKey">A data key for choosing a resource. Null is default key.</param>
        /// <returns>A resource for output operation. Null on failed.</returns>
        Resource? GetOutputStream(object? dataKey = null);

        /// <summary>
        /// Writes informational text of this instance for generating description
        /// using DataSourceFormatter or DebugFormatter class.
        /// </summary>
        /// <param name="writable">The output that receives the text.</param>
        void WriteInfo(IWritable writable);
    }
}
