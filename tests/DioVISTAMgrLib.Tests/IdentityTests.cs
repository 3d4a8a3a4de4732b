using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using DioVISTAMgrLib.Auths;
using Microsoft.Identity.Client;
using Xunit;

namespace DioVISTAMgrLib.Tests;

public class IdentityTests
{
    /// <summary>The token endpoint of the sign-in service, played in the test: every request gets the same token reply.</summary>
    private sealed class TokenEndpoint : HttpMessageHandler, IMsalHttpClientFactory
    {
        public string Reply = "";
        public int Requests;

        public HttpClient GetHttpClient() => new(this, false);

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref Requests);
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Reply, Encoding.UTF8, "application/json") });
        }
    }

    private static string Base64Url(string s) =>
        Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>header.payload.signature, unpadded base64url; this payload's encoding has a '_' and needs one '='.</summary>
    private static string IdToken(string claims) => Base64Url("{\"alg\":\"none\"}") + "." + Base64Url(claims) + ".sig";

    /// <summary>An application as Identity builds it, talking to the test's token endpoint, its cache kept by TokenCacheHelper.</summary>
    private static IPublicClientApplication NewApp(TokenEndpoint endpoint)
    {
        var app = PublicClientApplicationBuilder.Create(AzureAdB2c.ClientId)
            .WithHttpClientFactory(endpoint)
            .WithB2CAuthority(AzureAdB2c.AuthoritySignInDefault)
            .WithRedirectUri(AzureAdB2c.RedirectUri)
            .Build();
        TokenCacheHelper.Bind(app.UserTokenCache);
        return app;
    }

    [Fact]
    public async Task SilentSignInReadsTheEncryptedCache_NullWithoutAccount_CorruptFileIsEmpty()
    {
        // TestSupport points LocalApplicationData at a temp folder: the user's own cache is not touched.
        var file = (string)typeof(TokenCacheHelper).GetField("CacheFileName", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);
        Assert.StartsWith(Path.GetTempPath(), file);
        try
        {
            // No account in the cache: MSAL ends in user_null before any request, so no network.
            Assert.Null(await Identity.SignInSilent(null!));

            var endpoint = new TokenEndpoint
            {
                Reply = "{\"token_type\":\"Bearer\",\"scope\":\"openid\",\"expires_in\":3600,\"access_token\":\"at-1\",\"refresh_token\":\"rt-1\",\"id_token\":\""
                    + IdToken("{\"sub\":\"user-1\",\"signInNames.emailAddress\":\"a>b?@example.com\"}") + "\",\"client_info\":\""
                    + Base64Url("{\"uid\":\"user-1-" + AzureAdB2c.PolicySignUpSignIn + "\",\"utid\":\"tenant-1\"}") + "\"}",
            };
            var app = NewApp(endpoint);
            await ((IByRefreshToken)app).AcquireTokenByRefreshToken(AzureAdB2c.ApiScopes, "rt-0").ExecuteAsync();
            Assert.Equal(1, endpoint.Requests);
            Assert.DoesNotContain("rt-1", Encoding.UTF8.GetString(File.ReadAllBytes(file)));

            // Identity's own application reads the file at its next access and finds the account's
            // tokens there (no request: the access token is still valid).
            var info = await Identity.SignInSilent(null!);
            Assert.Equal("user-1", info?.ObjectId);
            Assert.Equal("a>b?@example.com", info?.MailAddress);

            // An access that changes nothing writes nothing.
            File.Delete(file);
            Assert.Single(await app.GetAccountsAsync());
            Assert.False(File.Exists(file));

            File.WriteAllBytes(file, Encoding.UTF8.GetBytes("not a cache"));
            Assert.Empty(await NewApp(endpoint).GetAccountsAsync());
            Assert.Equal(1, endpoint.Requests);
        }
        finally
        {
            // Identity's application keeps the account in memory: the next user starts a new one.
            typeof(Identity).GetField("_clientApp", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
            File.Delete(file);
        }
    }

    [Fact]
    public void IdTokenWithoutSubOrSecondSegmentGivesNull()
    {
        var getIdTokenInfo = typeof(Identity).GetMethod("GetIdTokenInfo", BindingFlags.NonPublic | BindingFlags.Static)!;
        IdTokenInfo? Info(string idToken) => (IdTokenInfo?)getIdTokenInfo.Invoke(null, new object[]
        {
            new AuthenticationResult("at", false, null, DateTimeOffset.Now, DateTimeOffset.Now, null, null, idToken, AzureAdB2c.ApiScopes, Guid.Empty),
        });

        Assert.Null(Info(IdToken("{\"signInNames.emailAddress\":\"a>b?@example.com\"}")));
        Assert.Null(Info("no-segments"));
        var noMail = Info(IdToken("{\"sub\":\"user-2\"}"));
        Assert.Equal("user-2", noMail?.ObjectId);
        Assert.Null(noMail?.MailAddress);
    }
}
