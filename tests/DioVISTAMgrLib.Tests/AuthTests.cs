/*
 * Drives the licence client pieces against a test server from TestSupport that refuses every
 * authentication and reports each request path through Received. The pieces are WebAuth,
 * AuthDialog, ActivationWorker and ActivationData. Other cases point at a port answering 503 or at
 * no listener. The checks cover the thrown UnauthorizedException and its AuthStatus, the dialog's
 * state after a refusal, and the worker's status events and deactivation request.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using DioVISTAMgrLib.Auths;
using DioVISTAMgrLib.Forms;
using DioVISTAMgrLib.Forms.Progress;
using WebLicenseLib.Auths;
using WebLicenseLib.Models;
using Xunit;
using static DioVISTAMgrLib.Auths.WebLicenseApi;

namespace DioVISTAMgrLib.Tests;

public class AuthTests
{
    /// <summary>
    /// Setting the object id gives the requests their o=oid-1 parameter and lets account.HashKey be
    /// derived for the token encryption used below.
    /// </summary>
    private static Account NewAccount(string licenseKey)
    {
        var account = new Account { LicenseKey = licenseKey };
        account.UpdateObjectId("oid-1");
        return account;
    }

    [Fact]
    public async Task RefusingServerGivesUnauthorizedWithItsMessage()
    {
        using var server = TestSupport.StartLicenseServer(out var uri);
        var requests = new ConcurrentQueue<string>();
        server.Received += (request, reply) => requests.Enqueue(request);

        var ex = await Assert.ThrowsAsync<UnauthorizedException>(() =>
            new WebAuth(uri).Auth(NewAccount("KEY-1"), new Product(0x01020304, 0), InteractiveMode.OK));
        Assert.Equal(AuthStatus.Unauthorized, ex.AuthStatus);
        Assert.Equal(Properties.Resources.AuthenticationFailed, ex.Message);
        // Single proves the refusal came at the first step: only /auth/0, carrying object id, key
        // and nonce, was sent, never /auth/1.
        Assert.StartsWith("/auth/0?o=oid-1&k=KEY-1&n=", requests.Single());
    }

    [Fact]
    public async Task ServerErrorAndRefusedPort()
    {
        var port = TestSupport.FreePort();
        // Run to completion before the listener opens on that port.
        WebAuth.Initialize(null!, $"http://127.0.0.1:{port}").GetAwaiter().GetResult();
        using (var listener = new HttpListener())
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Answers only the first request, with status 503 and an empty body; Auth must turn
            // that into ServerError, not ConnectError.
            _ = listener.GetContextAsync().ContinueWith(t =>
            {
                t.Result.Response.StatusCode = 503;
                t.Result.Response.Close();
            });
            var ex = await Assert.ThrowsAsync<UnauthorizedException>(() =>
                new WebAuth($"http://127.0.0.1:{port}").Auth(NewAccount("KEY-1"), new Product(0, 0), InteractiveMode.OK));
            Assert.Equal(AuthStatus.ServerError, ex.AuthStatus);
        }

        // A second free port with nothing listening refuses the connection, which maps to
        // ConnectError and its own resource message.
        var refused = await Assert.ThrowsAsync<UnauthorizedException>(() =>
            new WebAuth($"http://127.0.0.1:{TestSupport.FreePort()}").Auth(NewAccount("KEY-1"), new Product(0, 0), InteractiveMode.OK));
        Assert.Equal(AuthStatus.ConnectError, refused.AuthStatus);
        Assert.Equal(Properties.Resources.ConnectError, refused.Message);
    }

    [Fact]
    public void DialogKeepsOkOffForBlankKeyAndStaysOpenShowingTheRefusal()
    {
        using var server = TestSupport.StartLicenseServer(out var uri);
        var requests = new ConcurrentQueue<string>();
        server.Received += (request, reply) => requests.Enqueue(request);
        var account = NewAccount("OLD-KEY");
        account.LicenseKeyHistories = new[] { "OLD-KEY", "OLDER-KEY" };
        var dialog = TestSupport.Show(() => new AuthDialog(new TestAppConfig(uri), new Product(0x01020304, 0)) { Account = account });

        string? shown = null;
        var enabled = TestSupport.OnUiThread(dialog, () =>
        {
            var ok = (Button)dialog.Controls.Find("btnOK", false).Single();
            var key = (ComboBox)dialog.Controls.Find("cmbLicenseKey", false).Single();
            // The history fills the key list in its stored order.
            Assert.Equal(new object[] { "OLD-KEY", "OLDER-KEY" }, key.Items.Cast<object>());
            key.Text = "  ";
            var blank = ok.Enabled;
            key.Text = " NEW-KEY ";
            var typed = ok.Enabled;

            // The refusal comes in a message box over the dialog: read it and close it.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != dialog && f is not ProgressForm && f.Visible);
                if (box != null)
                {
                    // Reads the box's text from a private field by reflection; shown stays null if
                    // the field is absent, failing the check below.
                    shown = (string?)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box);
                    timer.Dispose();
                    box.Close();
                }
            };
            timer.Start();
            ok.PerformClick();
            return new[] { blank, typed };
        });

        Assert.Equal(new[] { false, true }, enabled);
        Assert.Equal(Properties.Resources.AuthenticationFailed, shown);
        Assert.Contains(requests, r => r.StartsWith("/auth/0?o=oid-1&k=NEW-KEY&"));
        // A refused sign-in leaves the dialog open with no ActivationData and no OK result, so the
        // user can retry.
        Assert.True(dialog.Visible);
        Assert.Null(dialog.ActivationData);
        Assert.NotEqual(DialogResult.OK, dialog.DialogResult);

        TestSupport.OnUiThread(dialog, () => { dialog.Close(); return 0; });
    }

    [Fact]
    public void WorkerReportsTheRefusalAndDeactivatesOnStop()
    {
        using var server = TestSupport.StartLicenseServer(out var uri);
        var requests = new ConcurrentQueue<string>();
        server.Received += (request, reply) => requests.Enqueue(request);
        var account = NewAccount("KEY-1");
        // An interval of 1 second makes the worker activate almost at once against the refusing
        // server.
        var data = new ActivationData(new ServerFinal
        {
            ActiveToken = AesHelper.Encrypt(account.HashKey!, "token-1"),
            ActivateInterval = 1,
            AuthorizationFailure = 60,
            ActivationFailure = 60,
        }, account.HashKey!);

        var statuses = new ConcurrentQueue<uint>();
        using var worker = new ActivationWorker(new TestAppConfig(uri), account, data);
        worker.ServerStatusChanged += (s, e) => statuses.Enqueue(worker.ServerStatus);
        worker.Start();
        Assert.True(TestSupport.WaitUntil(() => worker.ServerStatus == WLERR_ACTIVATE_FAILED));
        // ServerStatusChanged fires exactly twice: first with no error, then with the activation
        // failure.
        Assert.Equal(new[] { WLERR_NO_ERRORS, WLERR_ACTIVATE_FAILED }, statuses);
        Assert.Equal(AuthStatus.Unauthorized, worker.AuthStatus);
        Assert.DoesNotContain(requests, r => r.EndsWith("&d=1"));

        Assert.True(worker.Stop(true, 30000));
        Assert.Contains(requests, r => r.StartsWith("/activate/?o=oid-1&k=KEY-1&") && r.EndsWith("&d=1"));
    }

    /// <summary>
    /// The constructor rejects an empty token, a zero interval and a negative grace period, and
    /// decrypts a valid token with the hash key, here back to "t".
    /// </summary>
    [Fact]
    public void ActivationDataRefusesEmptyTokenAndNonPositiveValues()
    {
        var key = AuthHelper.ToHashKey("KEY-1", "oid-1")!;
        ServerFinal Final(string token, int interval, int grace) => new()
        {
            ActiveToken = token,
            ActivateInterval = interval,
            AuthorizationFailure = grace,
            ActivationFailure = 60,
        };
        Assert.Throws<UnauthorizedException>(() => new ActivationData(Final("", 300, 60), key));
        Assert.Throws<UnauthorizedException>(() => new ActivationData(Final(AesHelper.Encrypt(key, "t"), 0, 60), key));
        Assert.Throws<UnauthorizedException>(() => new ActivationData(Final(AesHelper.Encrypt(key, "t"), 300, -1), key));
        Assert.Equal("t", new ActivationData(Final(AesHelper.Encrypt(key, "t"), 300, 60), key).ActiveToken);
    }
}
