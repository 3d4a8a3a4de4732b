/*
 * A Resource that also owns a WebResponse. Disposal closes the stream through the base class
 * first, then disposes the response if there is one.
 */
using System.IO;
using System.Net;

namespace dormeTix.Core.IO
{
  public class WebResource : Resource
  {
    readonly WebResponse response;

    public WebResource(WebResponse response, Stream stream, string description)
    : base(stream, description)
    {
      this.response = response;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        response?.Dispose();
      }
    }

  }
}
