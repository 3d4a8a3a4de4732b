/*
 * Pairs a stream with a description, such as the file path that DataSource passes in. Disposing
 * the Resource disposes the stream, and subclasses can override Dispose(bool) to release more.
 */
using System;
using System.IO;

namespace dormeTix.Core.IO
{
  public class Resource : IDisposable
  {
    public Stream Stream { get; }
    public string Description { get; }

    public Resource(Stream stream, string description)
    {
      Stream = stream;
      Description = description;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        Stream.Dispose();
      }
    }
  }
}
