/*
 * Serves named data held by a NamedDataManager as a read-only stream in place of a file. Only
 * FileMode.Open with FileAccess.Read is accepted, and any other value throws ArgumentException. A
 * name the manager does not know throws FileNotFoundException.
 */
using System;
using System.IO;
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.IO
{
    public class NamedDataStreamFactory : StreamFactory
    {
        private readonly NamedDataManager namedDataMgr;

        public NamedDataStreamFactory( NamedDataManager namedDataMgr )
        {
            this.namedDataMgr = namedDataMgr;
        }

        public override Stream Create( string fileName, FileMode mode, FileAccess access )
        {
            if ( mode != FileMode.Open )
                throw new ArgumentException( Resources.InvalidParameter, "mode" );
            if ( access != FileAccess.Read )
                throw new ArgumentException( Resources.InvalidParameter, "access" );

            var stm = namedDataMgr.GetStream( fileName );
            if ( stm is null )
                throw new FileNotFoundException( string.Format( Resources.FileNotFound, fileName ), fileName );

            return stm;
        }
    }
}
