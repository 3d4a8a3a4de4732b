using System.Collections.Generic;
using System.IO;

namespace dormeTix.Core.IO
{
    /// <summary>
    /// Holds blocks of data by name and hands out a new read-only stream over a block on request.
    /// </summary>
    public class NamedDataManager
    {
        private readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();

        /// <summary>
        /// A name given again replaces the earlier data.
        /// </summary>
        public void Add( string name, byte[] bytes )
        {
            data[name] = bytes;
        }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public Stream? GetStream( string name )
        {
            return data.TryGetValue( name, out var bytes ) ? new MemoryStream( bytes, false ) : null;
        }
    }
}
