// Stand-in for the web licence server that WebAuth talks to. It ALWAYS REFUSES: every reply to
// /auth/0, /auth/1 and /activate/ has Status Unauthorized, whatever key comes, so nothing gets past
// the licence check. Replies are application/xml in the shape of WebLicenseLib.Models.
//   mono LicenseServer.exe PORT      serves http://127.0.0.1:PORT/ until the process is ended
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Serialization;
using WebLicenseLib.Models;

namespace LicenseServer
{
    public sealed class RefusingLicenseServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Raised for each request with its path and query, and the reply sent.</summary>
        public event Action<string, string>? Received;

        public RefusingLicenseServer(int port)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            _ = Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                Reply(context);
            }
        }

        private void Reply(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            object? reply = path switch
            {
                "/auth/0" => new ServerFirst { Status = ServerStatus.Unauthorized },
                "/auth/1" => new ServerFinal { Status = ServerStatus.Unauthorized },
                "/activate/" => new ActivateResult { Status = ServerStatus.Unauthorized },
                _ => null,
            };
            Received?.Invoke(context.Request.Url.PathAndQuery, reply == null ? "404" : "Unauthorized");
            using var response = context.Response;
            if (reply == null)
            {
                response.StatusCode = 404;
                return;
            }
            var buffer = new MemoryStream();
            new XmlSerializer(reply.GetType()).Serialize(buffer, reply);
            response.ContentType = "application/xml";
            response.ContentLength64 = buffer.Length;
            buffer.WriteTo(response.OutputStream);
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: LicenseServer.exe PORT");
                return 2;
            }
            using var server = new RefusingLicenseServer(port);
            server.Received += (request, reply) => Console.WriteLine($"{DateTime.Now:s} {request.Split('?')[0]} -> {reply}");
            Console.WriteLine($"Licence server stand-in (refuses every key) on http://127.0.0.1:{port}/");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
