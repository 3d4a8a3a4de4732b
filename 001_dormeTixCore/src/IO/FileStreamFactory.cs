/*
 * StreamFactory that opens an ordinary FileStream with the given mode and access; Default is a
 * shared instance.
 */
using System.IO;

namespace dormeTix.Core.IO
{
    public class FileStreamFactory : StreamFactory
    {
        public override Stream Create(string fileName, FileMode mode, FileAccess access)
        {
            return new FileStream(fileName, mode, access);
        }

        public static readonly FileStreamFactory Default = new FileStreamFactory();
    }
}
