/*
 * Abstract hook that opens a stream for a file name, mode and access.
 */
using System.IO;

namespace dormeTix.Core.IO
{
  public abstract class StreamFactory
  {
    public abstract Stream Create(string fileName, FileMode mode, FileAccess access);
  }
}
