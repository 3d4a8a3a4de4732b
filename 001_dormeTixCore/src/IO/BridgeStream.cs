using System.IO;

namespace dormeTix.Core.IO
{
  /// <summary>
  /// Passes every call to the inner stream. Disposing it leaves the inner stream open, so the owner
  /// of the inner stream can still read it afterwards.
  /// </summary>
  public class BridgeStream : Stream
  {
    private readonly Stream inner;

    public BridgeStream(Stream inner)
    {
      this.inner = inner;
    }

    public override bool CanRead
    {
      get { return inner.CanRead; }
    }

    public override bool CanSeek
    {
      get { return inner.CanSeek; }
    }

    public override bool CanWrite
    {
      get { return inner.CanWrite; }
    }

    public override long Length
    {
      get { return inner.Length; }
    }

    public override long Position
    {
      get { return inner.Position; }
      set { inner.Position = value; }
    }

    public override void Flush()
    {
      inner.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
      return inner.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      return inner.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
      inner.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      inner.Write(buffer, offset, count);
    }

    // Stream.Dispose(bool) is not overridden: the base one releases nothing of the inner stream.
  }
}
