/*
 * Signs a user in through Azure AD B2C with MSAL and reads the subject and sign-in e-mail from the
 * returned ID token. A single public client application is built on the first call. It gets the
 * proxy-aware HTTP client factory, B2C authority, redirect URI and logging, and its token cache is
 * bound to file persistence before it is returned. SignInSilent tries the cached account and
 * yields null when interaction is needed, while SignIn shows the interactive flow. Both pass the
 * MSAL result to GetIdTokenInfo, which base64url-decodes the token payload and reads its claims.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using dormeTix.Core.IO;
using Microsoft.Identity.Client;
using static DioVISTAMgrLib.IO.Loggers;
using DioVISTAMgrLib.Net;
using DioVISTAMgrLib.Utilities;
using LogLevel = Microsoft.Identity.Client.LogLevel;

namespace DioVISTAMgrLib.Auths
{
    static class Identity
    {
        /// <summary>
        /// Shared by every sign-in call so that the same token cache and account list are reused;
        /// it is set once by GetClientApp and never reset.
        /// </summary>
        static IPublicClientApplication _clientApp = null;

        /// <summary>
        /// クライアントアプリケーションオブジェクトを作成して取得する
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        static async Task<IPublicClientApplication> GetClientApp(System.Windows.Forms.IWin32Window owner)
        {
            // Later calls return the cached instance, so the owner window they pass is not used
            // for building; SignIn still hands it to AcquireTokenInteractive.
            if (_clientApp != null)
            {
                return _clientApp;
            }

            var factory = await HttpClientWithProxyFactory.Create(owner, AzureAdB2c.RedirectUri, null);
            _clientApp = PublicClientApplicationBuilder.Create(AzureAdB2c.ClientId)
                .WithHttpClientFactory(factory)
                .WithB2CAuthority(AzureAdB2c.AuthoritySignInDefault)
                .WithRedirectUri(AzureAdB2c.RedirectUri)
                .WithLogging(Log, LogLevel.Info, false)
                .Build();

            // Binding before any token request makes the first cache access read the persisted
            // file, so silent sign-in can find accounts stored in earlier runs.
            TokenCacheHelper.Bind(_clientApp.UserTokenCache);
            return _clientApp;
        }

        /// <summary>
        /// MSAL log callback that maps MSAL levels onto the application's levels, with Verbose
        /// becoming Debug and any unlisted level Info. containsPii is ignored, and the builder
        /// passed false for PII logging.
        /// </summary>
        static void Log(LogLevel level, string message, bool containsPii)
        {
            var ll = level switch
            {
                LogLevel.Error => dormeTix.Core.IO.LogLevel.Error,
                LogLevel.Verbose => dormeTix.Core.IO.LogLevel.Debug,
                LogLevel.Info => dormeTix.Core.IO.LogLevel.Info,
                LogLevel.Warning => dormeTix.Core.IO.LogLevel.Warning,
                _ => dormeTix.Core.IO.LogLevel.Info,
            };
            AppLog.Print(ll, message);
        }

        /// <summary>
        /// サインイン
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static async Task<IdTokenInfo> SignInSilent(System.Windows.Forms.IWin32Window owner)
        {
            // Returns null both when interaction is required (MsalUiRequiredException, not logged)
            // and on any other failure (logged), so the caller cannot tell the two apart.
            try
            {
                var clientApp = await GetClientApp(owner);
                // Only accounts under the sign-up/sign-in policy are considered; if none is found,
                // FirstOrDefault yields null and MSAL reports that interaction is required.
                var accounts = await clientApp.GetAccountsAsync(AzureAdB2c.PolicySignUpSignIn);
                return GetIdTokenInfo(await clientApp.AcquireTokenSilent(AzureAdB2c.ApiScopes, accounts.FirstOrDefault())
                    .ExecuteAsync());
            }
            catch (MsalUiRequiredException)
            {
            }
            catch (Exception ex)
            {
                AppLog.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// サインイン
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static async Task<IdTokenInfo> SignIn(System.Windows.Forms.IWin32Window owner)
        {
            var clientApp = await GetClientApp(owner);
            // A cancelled dialog becomes UserCancelledException, whether MSAL reports it by error
            // code or B2C reports it by code in the message. B2C code AADB2C90118 triggers a
            // second interactive run against the reset-password authority. Exceptions from that
            // second run, and any other MsalException, reach the caller unchanged.
            try
            {
                var ar = await clientApp.AcquireTokenInteractive(AzureAdB2c.ApiScopes)
                    .WithParentActivityOrWindow(owner)
                    .ExecuteAsync();
                return GetIdTokenInfo(ar);
            }
            catch (MsalException ex) when (ex.ErrorCode == "authentication_canceled" || ex.Message.Contains("AADB2C90091"))
            {
                throw new UserCancelledException();
            }
            catch (MsalException ex) when (ex.Message.Contains("AADB2C90118"))
            {
                // for forced password change
                var ar = await clientApp.AcquireTokenInteractive(AzureAdB2c.ApiScopes)
                    .WithParentActivityOrWindow(owner)
                    .WithPrompt(Prompt.SelectAccount)
                    .WithB2CAuthority(AzureAdB2c.AuthorityResetPassword)
                    .ExecuteAsync();
                return GetIdTokenInfo(ar);
            }
        }

        /// <summary>
        /// Requires the sub claim and returns null without it; the e-mail is optional and may be
        /// null in the result. A payload that is not valid base64 or JSON throws rather than
        /// returning null.
        /// </summary>
        static IdTokenInfo GetIdTokenInfo(AuthenticationResult authResult)
        {
            using var doc = ParseIdToken(authResult.IdToken);
            if (doc == null)
            {
                AppLog.Error("Couldn't parse Id Token");
                return null;
            }
            var objectId = GetValue(doc.RootElement, "sub");
            if (string.IsNullOrEmpty(objectId))
            {
                AppLog.Error("Couldn't retrieve value for sub");
                return null;
            }
            // The dotted name is looked up as a single top-level property with exactly that name,
            // not as a nested path.
            var mailAddress = GetValue(doc.RootElement, "signInNames.emailAddress");
            if (!string.IsNullOrEmpty(mailAddress))
            {
                AppLog.Info("email: " + mailAddress);
            }
            else
            {
                AppLog.Warning("Couldn't retrieve value for email");
            }
            return new IdTokenInfo(objectId, mailAddress);
        }

        internal static JsonDocument ParseIdToken(string idToken)
        {
            // A JWT has the form header.payload.signature, and only the second segment, the claims
            // JSON, is decoded; fewer than two segments yields null.
            var splits = idToken.Split('.');
            if (splits.Length < 2)
            {
                return null;
            }
            return JsonDocument.Parse(DecodeBase64Url(splits[1]));
        }

        internal static string DecodeBase64Url(string s)
        {
            // Converts base64url back to standard base64 and restores the padding that base64url
            // omits. The length is rounded up to a multiple of four: for 10 characters (10+3)&~3
            // is 12, which adds two '='; for 8 characters nothing is added.
            s = s.Replace('-', '+').Replace('_', '/');
            s = s.PadRight((s.Length + 3) & ~3, '=');
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        internal static string GetValue(JsonElement parent, string propertyName)
        {
            if (!parent.TryGetProperty(propertyName, out var child))
            {
                return null;
            }
            // GetString returns null for a JSON null and throws when the claim is not a string.
            return child.GetString();
        }
    }

    /// <summary>
    /// IdToken
    /// </summary>
    class IdTokenInfo
    {
        /// <summary>
        /// sub
        /// </summary>
        public string ObjectId { get; }
        /// <summary>
        /// "signInNames.emailAddress"
        /// </summary>
        public string MailAddress { get; }

        /// <summary>
        /// IdTokenInfo
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="mailAddress"></param>
        public IdTokenInfo(string objectId, string mailAddress)
        {
            ObjectId = objectId;
            MailAddress = mailAddress;
        }
    }
}
