/*
 * Talks to the license server with HTTP GET requests and XML responses. Activate registers or
 * releases an activation token, and Auth runs a two-step challenge-response check of an account
 * and returns its activation data. Initialize must run first, because it builds the static
 * proxy-aware client factory from which each instance takes its HttpClient. GetAsync turns
 * transport failures into UnauthorizedException carrying an AuthStatus. Both requests end by
 * comparing a server signature with one computed locally from the account's hash key.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using WebLicenseLib.Auths;
using WebLicenseLib.Models;
using DioVISTAMgrLib.IO;
using static DioVISTAMgrLib.IO.Loggers;
using DioVISTAMgrLib.Net;
using DioVISTAMgrLib.Utilities;

namespace DioVISTAMgrLib.Auths
{
    /// <summary>
    /// Web認証クラス
    /// </summary>
    internal sealed class WebAuth
    {
        /// <summary>
        /// Set by Initialize and shared by all instances; it is null until then, which makes the
        /// constructor throw.
        /// </summary>
        private static HttpClientWithProxyFactory httpClientFactory;

        /// <summary>
        /// 認証サーバーのURI
        /// </summary>
        public string BaseUri { get; }

        HttpClient HttpClient { get; }

        /// <summary>
        /// WebAuth初期化
        /// </summary>
        /// <param name="ownerWindow"></param>
        /// <returns></returns>
        public static async Task Initialize(IWin32Window ownerWindow, string baseUri)
        {
            // The base URI with a trailing slash goes to the factory, and each client built from
            // it times out after one minute.
            httpClientFactory = await HttpClientWithProxyFactory.Create(ownerWindow, baseUri + "/",
                clientHandler => new HttpClient(clientHandler)
                {
                    Timeout = new TimeSpan(0, 1, 0)
                });
        }

        /// <summary>
        /// WebAuthコンストラクタ
        /// </summary>
        /// <param name="baseUri">認証サーバーのURI</param>
        public WebAuth(string baseUri)
        {
            BaseUri = baseUri;
            if (httpClientFactory == null)
            {
                throw new InvalidOperationException();
            }
            HttpClient = httpClientFactory.GetHttpClient();
        }

        /// <summary>
        /// Only a 200 response with an application/xml body is deserialized into TResult. Any 5xx
        /// status, such as 503, throws ServerError; other statuses, such as 404, are logged and
        /// give null. A non-XML 200 gives null without logging.
        /// </summary>
        private static async Task<TResult> GetResultAsync<TResult>(HttpResponseMessage response) where TResult : class
        {
            if (response.StatusCode != HttpStatusCode.OK)
            {
                if (response.StatusCode >= HttpStatusCode.InternalServerError &&
                    response.StatusCode < HttpStatusCode.InternalServerError + 100)
                {
                    throw new UnauthorizedException(AuthStatus.ServerError);
                }
                AppLog.Error(string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase));
                return null;
            }
            if (response.Content.Headers.ContentType.MediaType != "application/xml")
            {
                return null;
            }
            using var stream = await response.Content.ReadAsStreamAsync();
            var serializer = new XmlSerializer(typeof(TResult));
            return (TResult)serializer.Deserialize(stream);
        }

        private static byte[] SerializeXml<TData>(TData data) where TData : class
        {
            var serializer = new XmlSerializer(data.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, data);
                return stream.ToArray();
            }
        }

        private async Task<TResult> GetAsync<TResult>(string uri) where TResult : class
        {
            // Maps every failure to UnauthorizedException. A timeout or cancellation becomes
            // HttpError, and socket errors meaning the network or host cannot be reached become
            // ConnectError. Other HTTP errors become HttpError, and anything else, including XML
            // deserialization errors, becomes UnknownError.
            try
            {
                using var response = await HttpClient.GetAsync(uri);
                return await GetResultAsync<TResult>(response);
            }
            catch (UnauthorizedException)
            {
                // Rethrown without wrapping, so the ServerError raised by GetResultAsync is not
                // turned into UnknownError by the last catch.
                throw;
            }
            catch (TaskCanceledException ex)
            {
                throw new UnauthorizedException(AuthStatus.HttpError, ex);
            }
            catch (HttpRequestException ex)
            {
                if (ex.InnerException is SocketException inner_ex)
                {
                    switch (inner_ex.SocketErrorCode)
                    {
                        case SocketError.NetworkDown:
                        case SocketError.NetworkUnreachable:
                        case SocketError.TimedOut:
                        case SocketError.ConnectionRefused:
                        case SocketError.HostDown:
                        case SocketError.HostUnreachable:
                        case SocketError.HostNotFound:
                            throw new UnauthorizedException(AuthStatus.ConnectError, ex);
                    }
                }
                throw new UnauthorizedException(AuthStatus.HttpError, ex);
            }
            catch (Exception ex)
            {
                throw new UnauthorizedException(AuthStatus.UnknownError, ex);
            }
        }

        private async Task<TResult> PostAsync<TResult, TData>(string uri, TData data) where TResult : class where TData : class
        {
            // The body is the XML of the runtime type of data, sent as application/xml; unlike in
            // GetAsync, failures here are not converted to UnauthorizedException.
            using var content = new ByteArrayContent(SerializeXml(data));
            content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/xml");
            using var response = await HttpClient.PostAsync(uri, content);
            return await GetResultAsync<TResult>(response);
        }

        /// <summary>
        /// メッセージ取得
        /// </summary>
        /// <param name="authStatus"></param>
        /// <returns></returns>
        public static string GetMessageText(AuthStatus authStatus)
        {
            // OK and InteractiveRequired have no message, and every status without its own case
            // falls back to the unknown-error text.
            return authStatus switch
            {
                AuthStatus.OK => string.Empty,
                AuthStatus.InteractiveRequired => string.Empty,
                AuthStatus.Unauthorized => Properties.Resources.AuthenticationFailed,
                AuthStatus.AuthorizationError => Properties.Resources.AuthenticationFailed,
                AuthStatus.Expired => Properties.Resources.LicenseExpired,
                AuthStatus.Locked => Properties.Resources.LicenseLocked,
                AuthStatus.Simultaneous => Properties.Resources.ConnectedSimultaneously,
                AuthStatus.ConnectError => Properties.Resources.ConnectError,
                AuthStatus.HttpError => Properties.Resources.HttpError,
                AuthStatus.ServerError => Properties.Resources.ServerError,
                AuthStatus.ThreadError => Properties.Resources.CreateThreadFailed,
                AuthStatus.InternalError => Properties.Resources.InternalError,
                _ => Properties.Resources.UnknownError,
            };
        }

        /// <summary>
        /// アクティベーション
        /// </summary>
        /// <param name="account">アカウント情報</param>
        /// <param name="activeToken">アクティベートトークンのBASE64文字列</param>
        /// <param name="deactivate">true</param>
        /// <returns>要求結果のステータス</returns>
        public async Task<AuthStatus> Activate(Account account, string activeToken, bool deactivate)
        {
            // Status failures are returned rather than thrown, but transport errors from GetAsync
            // still throw UnauthorizedException.
            if (string.IsNullOrEmpty(BaseUri) || account.IsEmpty)
            {
                return AuthStatus.AuthorizationError;
            }
            var hashKey = account.HashKey;
            // The activation token is AES-encrypted with the account's hash key before it goes
            // into the query.
            var a = AesHelper.Encrypt(hashKey, activeToken);

            // A fresh 16-character nonce for each request; the server must sign it with the same
            // hash key, which ties the reply to this request.
            var nonceSecond = AuthHelper.GenerateRandomText(16);
            // The d parameter is "1" to deactivate and empty otherwise.
            var uri = string.Format("{0}/activate/?o={1}&k={2}&a={3}&n={4}&d={5}", BaseUri,
                WebUtility.UrlEncode(account.ObjectId),
                WebUtility.UrlEncode(account.LicenseKey),
                WebUtility.UrlEncode(a),
                WebUtility.UrlEncode(nonceSecond),
                deactivate ? "1" : "");
            var result = await GetAsync<ActivateResult>(uri);
            if (result == null || result.Status != ServerStatus.OK)
            {
                AppLog.Error(string.Format("Activate{0}: {1}", deactivate ? "1" : "0", result?.Status));
                // A missing or non-XML result becomes InternalError, and a server status is cast
                // to AuthStatus, relying on the two enums sharing numeric values.
                return result == null ? AuthStatus.InternalError : (AuthStatus)result.Status;
            }

            // ServerSignature
            var s = AuthHelper.ServerSignature(hashKey, nonceSecond);

            // ServerSignature チェック
            if (s != result.ServerSignature)
            {
                AppLog.Error("ServerSignature does not match");
                // A signature mismatch is reported as AuthorizationError even though the server
                // answered OK.
                return AuthStatus.AuthorizationError;
            }
            AppLog.Info(string.Format("Activate{0}: {1}", deactivate ? "1" : "0", result.Status));
            return AuthStatus.OK;
        }

        /// <summary>
        /// 認証 (二回)
        /// </summary>
        /// <param name="account">アカウント情報</param>
        /// <param name="product">プロダクト情報</param>
        /// <param name="interactiveMode">インタラクィブ</param>
        /// <returns>認証情報</returns>
        public async Task<ActivationData> Auth(Account account, Product product, WebLicenseLib.Auths.InteractiveMode interactiveMode)
        {
            // Every failure here throws. An empty account, a missing or unusable reply and a bad
            // signature throw the shared Default instance (AuthorizationError); a non-OK server
            // status throws a new exception carrying that status.
            if (string.IsNullOrEmpty(BaseUri) || account.IsEmpty)
            {
                throw UnauthorizedException.Default;
            }
            // NonceFirst
            var n = AuthHelper.GenerateRandomText(16);

            // ClientNonceFirstでサーバーへ問い合わせ (ServerFirst)
            var uri = string.Format("{0}/auth/0?o={1}&k={2}&n={3}", BaseUri,
                WebUtility.UrlEncode(account.ObjectId), WebUtility.UrlEncode(account.LicenseKey), WebUtility.UrlEncode(n));
            // First step: sends the client nonce and receives the server nonce, salt and iteration
            // count.
            var result = await GetAsync<ServerFirst>(uri);
            if (result == null)
            {
                throw UnauthorizedException.Default;
            }
            if (result.Status != ServerStatus.OK)
            {
                throw new UnauthorizedException((AuthStatus)result.Status);
            }

            if (result.Nonce == null || result.Salt == null)
            {
                throw UnauthorizedException.Default;
            }

            var hashKey = account.HashKey;
            // ScramSha256 derives two values from the account values and the server's nonce, salt
            // and iteration count: the proof p sent to the server and the signature s expected
            // back.
            var (p, s) = AuthHelper.ScramSha256(account.ObjectId, account.LicenseKey, hashKey, result.Nonce, result.Salt, result.Iteration);

            // サーバーに認証要求 (ServerFinal)
            uri = string.Format("{0}/auth/1?o={1}&k={2}&n={3}&p={4}&v={5}&e={6}", BaseUri,
                 WebUtility.UrlEncode(account.ObjectId), WebUtility.UrlEncode(account.LicenseKey),
                WebUtility.UrlEncode(result.Nonce), WebUtility.UrlEncode(p),
                WebUtility.UrlEncode(product.VersionText), WebUtility.UrlEncode(product.EditionText));
            if (!StringEx.IsNullOrEmpty(account.ActiveToken))
            {
                // 以前に認証されたとき受け取ったトークンをサーバー側で検証するために暗号化して要求
                var at = AesHelper.Encrypt(hashKey, account.ActiveToken);
                uri += "&t=" + WebUtility.UrlEncode(at);
            }
            // The i parameter is appended only for a non-OK interactive mode, as its integer
            // value.
            if (interactiveMode != WebLicenseLib.Auths.InteractiveMode.OK)
            {
                uri += string.Format("&i={0}", (int)interactiveMode);
            }
            // Second step: sends the server nonce, the proof, the version and edition text and,
            // when present, the encrypted earlier token.
            var serverFinal = await GetAsync<ServerFinal>(uri);
            if (serverFinal == null)
            {
                throw UnauthorizedException.Default;
            }
            if (serverFinal.Status != ServerStatus.OK)
            {
                throw new UnauthorizedException((AuthStatus)serverFinal.Status);
            }

            // ServerSignature チェック
            if (serverFinal.ServerSignature != s)
            {
                throw UnauthorizedException.Default;
            }

            // The hash key is handed to ActivationData together with the server's final reply.
            return new ActivationData(serverFinal, hashKey);
        }
    }
}
