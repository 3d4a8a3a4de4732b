/*
 * Checks how HttpClientWithProxyFactory.Create gets past a proxy that demands a password: by a
 * stored credential, by a prompt answered through environment variables, or by a cancelled prompt
 * that throws. Each test gets a fresh instance, whose constructor starts the proxy and the
 * counting upstream and sets the variables. Dispose restores the variables and stops both. A last
 * test checks Credential write and read on their own.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;

using DioVISTAMgrLib.Credentials;
using DioVISTAMgrLib.Net;
using DioVISTAMgrLib.Utilities;

using Xunit;

using Type = DioVISTAMgrLib.Credentials.Type;

namespace DioVISTAMgrLib.Tests;

/// <summary>
/// A real tinyproxy on 127.0.0.1 that demands Basic authentication, with http_proxy pointing at
/// it, and the credential store of the advapi32 stand-in in a temp file. tinyproxy hands every
/// request it lets through to an upstream here that answers 200 and counts them, so no name is
/// looked up (Mono sends requests for 127.0.0.1 direct, so the request URL names another host).
/// </summary>
public sealed class ProxyTests : IDisposable
{
    private const string RequestUrl = "http://licence.test/";

    /// <summary>
    /// Every variable the tests set or that could change the proxy choice; the constructor clears
    /// them all.
    /// </summary>
    private static readonly string[] Variables = { "http_proxy", "HTTP_PROXY", "no_proxy", "WINAPI_CREDENTIALS_FILE", "CREDUI_USERNAME", "CREDUI_PASSWORD" };

    /// <summary>
    /// Captured at field initialisation, before the constructor clears the variables, so Dispose
    /// can put back the caller's values.
    /// </summary>
    private readonly Dictionary<string, string?> saved = Variables.ToDictionary(name => name, Environment.GetEnvironmentVariable);
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    /// <summary>
    /// Port 0 lets the system choose a free port, read back from LocalEndpoint for the proxy's
    /// Upstream line.
    /// </summary>
    private readonly TcpListener upstream = new(IPAddress.Loopback, 0);
    private readonly Process proxy;
    private readonly string targetName;
    /// <summary>
    /// Every handler the factory builds, one per attempt, so tests can count attempts and inspect
    /// the proxy credential used.
    /// </summary>
    private readonly List<HttpClientHandler> handlers = new();
    /// <summary>
    /// Counts requests the proxy let through; Answer updates it on another thread, hence
    /// Interlocked.
    /// </summary>
    private int passed;

    public ProxyTests()
    {
        Directory.CreateDirectory(this.folder);
        this.upstream.Start();
        Task.Run(this.Answer);

        int port = TestSupport.FreePort();
        string config = Path.Combine(this.folder, "tinyproxy.conf");
        // The proxy listens and accepts on loopback only, requires Basic authentication and
        // forwards everything to the upstream listener.
        File.WriteAllText(config, $"Port {port}\nListen 127.0.0.1\nAllow 127.0.0.1\nBasicAuth alice s3cret\n"
            + $"Upstream http 127.0.0.1:{((IPEndPoint)this.upstream.LocalEndpoint).Port}\nLogFile \"{this.folder}/tinyproxy.log\"\n");
        // -d keeps tinyproxy in the foreground, so Kill in Dispose stops the proxy process itself.
        this.proxy = Process.Start(new ProcessStartInfo("tinyproxy", $"-d -c \"{config}\"") { UseShellExecute = false })!;
        // Waits at most 100 × 50 ms = 5 s for the port to accept; the tests go on even if it never
        // does.
        for (int i = 0; i < 100 && !CanConnect(port); i++)
        {
            Thread.Sleep(50);
        }

        foreach (var name in Variables)
        {
            Environment.SetEnvironmentVariable(name, null);
        }

        Environment.SetEnvironmentVariable("http_proxy", $"http://127.0.0.1:{port}/");
        Environment.SetEnvironmentVariable("WINAPI_CREDENTIALS_FILE", Path.Combine(this.folder, "credentials"));
        // The name under which the credential for this proxy host and port is expected to be
        // stored.
        this.targetName = $"DioVISTA:127.0.0.1:{port}";
    }

    public void Dispose()
    {
        foreach (var pair in this.saved)
        {
            Environment.SetEnvironmentVariable(pair.Key, pair.Value);
        }

        this.proxy.Kill();
        this.proxy.WaitForExit();
        this.proxy.Dispose();
        this.upstream.Stop();
        Directory.Delete(this.folder, true);
    }

    /// <summary>
    /// Reads header lines up to the blank line or end of stream, then answers an empty 200. One
    /// request per connection, closed when client is disposed.
    /// </summary>
    private async Task Answer()
    {
        while (true)
        {
            using var client = await this.upstream.AcceptTcpClientAsync();
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
            {
            }

            Interlocked.Increment(ref this.passed);
            var answer = "HTTP/1.0 200 OK\r\nContent-Length: 0\r\n\r\n"u8.ToArray();
            await stream.WriteAsync(answer, 0, answer.Length);
        }
    }

    private static bool CanConnect(int port)
    {
        try
        {
            using var client = new TcpClient("127.0.0.1", port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    /// <summary>
    /// The callback may run more than once per Create; each handler is recorded before the client
    /// is built.
    /// </summary>
    private Task<HttpClientWithProxyFactory> Create()
    {
        return HttpClientWithProxyFactory.Create(null, RequestUrl, handler =>
        {
            this.handlers.Add(handler);
            return new HttpClient(handler);
        });
    }

    [Fact]
    public async Task PromptedCredentialIsStoredAndUsedNextTime()
    {
        // Nothing stored: the proxy answers 407, then the prompt's answer gets through and is stored.
        Environment.SetEnvironmentVariable("CREDUI_USERNAME", "alice");
        Environment.SetEnvironmentVariable("CREDUI_PASSWORD", "s3cret");
        await this.Create();
        // Two handlers: the first attempt got 407 and never reached upstream (passed is 1), the
        // second used the prompt's answer.
        Assert.Equal(2, this.handlers.Count);
        Assert.Equal(1, this.passed);
        var stored = Credential.Read(this.targetName, Type.Generic)!;
        Assert.Equal(("alice", "s3cret"), (stored.UserName, stored.Password));

        // The stored one is tried first and works, without a prompt (which would cancel now).
        Environment.SetEnvironmentVariable("CREDUI_USERNAME", null);
        this.handlers.Clear();
        var factory = await this.Create();
        // One attempt only, with the stored user name, and one more request reached upstream.
        Assert.Equal("alice", ((NetworkCredential)this.handlers.Single().Proxy!.Credentials!).UserName);
        Assert.Equal(2, this.passed);
        using var response = await factory.GetHttpClient().GetAsync(RequestUrl);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
    }

    [Fact]
    public async Task CancelledPromptThrows()
    {
        // With no prompt variables the prompt cancels; nothing is stored and nothing reaches
        // upstream.
        await Assert.ThrowsAsync<UserCancelledException>(this.Create);
        Assert.Null(Credential.Read(this.targetName, Type.Generic));
        Assert.Equal(0, this.passed);
    }

    [Fact]
    public async Task NoProxyGivesPlainClient()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        await this.Create();
        // Without http_proxy the single handler has no proxy, and no credential is looked up.
        Assert.Null(this.handlers.Single().Proxy);
    }

    [Fact]
    public void CredentialRoundTrip()
    {
        // The third write reuses the first target, so a later write replaces the earlier one; the
        // second checks that a non-ASCII password survives.
        foreach (var (target, password) in new[] { ("DioVISTA:a:1", "first"), ("DioVISTA:b:2", "パスワード"), ("DioVISTA:a:1", "second") })
        {
            new Credential(target)
            {
                Flags = Flags.None,
                Type = Type.Generic,
                LastWrittenUtc = DateTime.UtcNow,
                Password = password,
                Persist = Persist.Enterprise,
                UserName = "user " + target,
            }.Write(WriteFlag.None);
        }

        var a = Credential.Read("DioVISTA:a:1", Type.Generic)!;
        Assert.Equal(("user DioVISTA:a:1", "second"), (a.UserName, a.Password));
        Assert.Equal("パスワード", Credential.Read("DioVISTA:b:2", Type.Generic)!.Password);
        Assert.Null(Credential.Read("DioVISTA:c:3", Type.Generic));
    }
}
