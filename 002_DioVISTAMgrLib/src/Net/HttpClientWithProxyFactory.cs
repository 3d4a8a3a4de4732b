/*
 * Gives MSAL one HttpClient set up for the system proxy of a given URL. If the URL goes through a
 * proxy, it first tries credentials stored in the Windows credential store under "DioVISTA:" plus
 * the proxy authority. Until the proxy stops answering 407, it keeps prompting the user for
 * credentials and saves the ones that work. When no proxy applies, a client with a default handler
 * is used. Cancelling the prompt throws UserCancelledException out of Create.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.Identity.Client;

using DioVISTAMgrLib.Credentials;
using DioVISTAMgrLib.Utilities;
using static DioVISTAMgrLib.IO.Loggers;
using Type = DioVISTAMgrLib.Credentials.Type;

namespace DioVISTAMgrLib.Net;

internal class HttpClientWithProxyFactory : IMsalHttpClientFactory
{
    private readonly HttpClient httpClient;

    private HttpClientWithProxyFactory(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    /// <summary>
    /// Returns the same client instance on every call.
    /// </summary>
    public HttpClient GetHttpClient()
    {
        return this.httpClient;
    }

    public static async Task<HttpClientWithProxyFactory> Create(IWin32Window? ownerWindow, string requestUrl, Func<HttpClientHandler, HttpClient>? createClient)
    {
        // With no factory given, the handler is wrapped in a plain HttpClient; the same factory
        // builds both proxied and direct clients.
        createClient ??= (clientHandler) => new HttpClient(clientHandler);

        // A null result means no proxy applies, so a direct client is made instead.
        var httpClient = await RetrieveProxyClient(ownerWindow, requestUrl, createClient) ?? createClient(new HttpClientHandler());

        return new HttpClientWithProxyFactory(httpClient);
    }

    private static async Task<HttpClient?> RetrieveProxyClient(IWin32Window? ownerWindow, string requestUrl, Func<HttpClientHandler, HttpClient> createClient)
    {
        IWebProxy? proxy = WebRequest.GetSystemWebProxy();

        if (proxy == null)
        {
            return null;
        }
        
        var requestUri = new Uri(requestUrl);
        var proxyUri = proxy.GetProxy(requestUri);

        // GetProxy returns the request URI itself when the proxy is bypassed, so equality means a
        // direct connection.
        if (proxyUri == null || proxyUri == requestUri)
        {
            return null;
        }

        // The authority includes the port, so one proxy host on two ports gets two separate stored
        // entries.
        string targetName = "DioVISTA:" + proxyUri.Authority;

        // The first attempt uses the stored credential, or no credential when none could be read.
        var httpClient = await TryConnect(proxyUri, requestUri, createClient, LoadCredential(targetName));

        // Loops until a try succeeds. Any failure, even a network error, prompts again; the only
        // other way out is the UserCancelledException thrown by the prompt.
        while (httpClient == null)
        {
            NetworkCredential credentials = PromptForCredential(ownerWindow, proxyUri);
            
            httpClient = await TryConnect(proxyUri, requestUri, createClient, credentials);
            
            if (httpClient != null)
            {
                // Credentials are saved only after a request through them has succeeded.
                SaveCredential(targetName, credentials);
            }
        }

        return httpClient;
    }

    private static NetworkCredential? LoadCredential(string targetName)
    {
        try
        {
            // A read failure is logged and treated the same as having no stored credential.
            var credential = Credential.Read(targetName, Type.Generic);
            
            if (credential != null)
            {
                return new NetworkCredential(credential.UserName, credential.Password);
            }
        }
        catch (Exception e)
        {
            AppLog.Error(e);
        }

        return null;
    }

    private static void SaveCredential(string targetName, NetworkCredential credentials)
    {
        try
        {
            // Stored as a generic credential with enterprise persistence. A write failure is only
            // logged, and the working client is still returned.
            var credential = new Credential(targetName)
            {
                Flags = Flags.None,
                Type = Type.Generic,
                LastWrittenUtc = DateTime.UtcNow,
                Password = credentials.Password,
                Persist = Persist.Enterprise,
                UserName = credentials.UserName,
            };

            credential.Write(WriteFlag.None);
        }
        catch (Exception e)
        {
            AppLog.Error(e);
        }
    }

    private static NetworkCredential PromptForCredential(IWin32Window? ownerWindow, Uri proxyUri)
    {
        var promptOption = new PromptOption()
        {
            Owner = ownerWindow,
            Message = string.Format(Properties.Resources.ProxyAuthenticationRequired, proxyUri.Host, proxyUri.Authority),
            Caption = Properties.Resources.AuthenticationRequired,
            Flags = UIFlag.Generic,
        };

        // A null prompt result is treated as the user cancelling.
        var promptResult = CredentialUI.Prompt(promptOption);

        if (promptResult == null)
        {
            throw new UserCancelledException();
        }

        return new NetworkCredential(promptResult.UserName, promptResult.Password);
    }

    private static async Task<HttpClient?> TryConnect(Uri proxyUri, Uri requestUri, Func<HttpClientHandler, HttpClient> createClient, NetworkCredential? credentials)
    {
        var proxy = new WebProxy(proxyUri)
        {
            Credentials = credentials,
        };
        
        // UseDefaultCredentials is false, so only the given proxy credentials, or none when null,
        // are offered.
        var clientHandler = new HttpClientHandler()
        {
            Proxy = proxy,
            UseDefaultCredentials = false,
        };

        var httpClient = createClient(clientHandler);

        try
        {
            // Any status other than 407, including an error status, counts as success. Any
            // exception counts as failure.
            using var httpResponse = await httpClient.GetAsync(requestUri);
            
            if (httpResponse.StatusCode != HttpStatusCode.ProxyAuthenticationRequired)
            {
                return httpClient;
            }
        }
        catch
        {
        }

        // A failed client is disposed before null is returned, so only the successful client stays
        // alive.
        httpClient.Dispose();

        return null;
    }
}
