/*
 * Immutable pair of flags telling whether a data source is locked and whether it exists.
 */
namespace dormeTix.Core.IO
{
    public class DataSourceLockInfo
    {
        /// <summary>
        /// Treats the source as existing.
        /// </summary>
        public DataSourceLockInfo(bool locked)
        {
            Locked = locked;
            Exists = true;
        }

        public DataSourceLockInfo(bool locked, bool exists)
        {
            Locked = locked;
            Exists = exists;
        }

        public bool Locked { get; }
        public bool Exists { get; }
    }
}
