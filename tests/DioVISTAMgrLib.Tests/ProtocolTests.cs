using System.Reflection;
using System.Windows.Forms;
using DioVISTAMgrLib.Auths;
using DioVISTAMgrLib.Configurations;
using DioVISTAMgrLib.Forms;
using WebLicenseLib.Auths;
using WebLicenseLib.Models;
using Xunit;
using static DioVISTAMgrLib.Auths.WebLicenseApi;

namespace DioVISTAMgrLib.Tests;

public class ProtocolTests
{
    /// <summary>The real MainForm; Send delivers WM_WEBLICENSE to its WndProc on the form's thread.</summary>
    private sealed class ClientView : MainForm
    {
        public ClientView(string token, AppConfigurationSection appConfig)
            : base(token, new Mutex(false, token), appConfig) { }

        public uint Send(ushort command, ushort hiword, uint lParam)
        {
            return (uint)TestSupport.OnUiThread(this, () =>
            {
                var m = Message.Create(Handle, WM_WEBLICENSE, (IntPtr)(long)MAKELONG(command, hiword), (IntPtr)(long)lParam);
                WndProc(ref m);
                return m.Result;
            }).ToInt64();
        }

        /// <summary>Puts the state after a successful authentication into the ClientMgr.</summary>
        public void Authenticated(ActivationData data)
        {
            var manager = typeof(MainForm).GetProperty("ClientMgr", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(this);
            typeof(ClientMgr).GetProperty("ActivationData", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(manager, data);
        }
    }

    [Fact]
    public void RegisterStatusParamsUserDataPurgeUnregister()
    {
        // No oid in the test config and no sign-in service here: the first registration's
        // authentication ends in its message (tray icon), and the clients stay unauthorized.
        var form = TestSupport.Show(() => new ClientView("P" + Guid.NewGuid().ToString("N"), AppConfigurationSection.Load()));

        Assert.Equal(1u, form.Send(WLCMD_REGISTER, 0, 0x01020304));
        Assert.Equal(2u, form.Send(WLCMD_REGISTER, 0, 0x01020304));

        // The cookie comes back encoded in the status; the sign-in failing ends in its status.
        Assert.True(TestSupport.WaitUntil(() => form.Send(WLCMD_GET_STATUS, 0x1234, 1) == EncodeWLERR(WLERR_INTERNAL_ERROR, 0x1234)));
        Assert.Equal((ushort)0x1234, GetWLERRCookie(form.Send(WLCMD_GET_STATUS, 0x1234, 1)));
        Assert.Equal(WLERR_NOT_AUTHORIZED, form.Send(WLCMD_GET_PARAMS, 0, 1));
        Assert.Equal(0u, form.Send(WLCMD_GET_USER_DATA, 0, 1));
        Assert.Equal(WLERR_INVALID_CLIENT, form.Send(WLCMD_GET_STATUS, 0, 99));
        Assert.Equal(WLERR_INVALID_CLIENT, form.Send(WLCMD_GET_PARAMS, 0, 99));
        Assert.Equal(WLERR_INVALID_CLIENT, form.Send(WLCMD_UNREGISTER, 0, 99));
        Assert.Equal(0u, form.Send(WLCMD_GET_USER_DATA, 0, 99));

        // State after a success: grace periods clamped to 0..0x7fff, activation failure low.
        var key = AuthHelper.ToHashKey("KEY-1", "oid-1")!;
        form.Authenticated(new ActivationData(new ServerFinal
        {
            ActiveToken = AesHelper.Encrypt(key, "token-1"),
            ActivateInterval = 300,
            AuthorizationFailure = 5,
            ActivationFailure = 100000,
        }, key));
        Assert.Equal(MAKELONG(0x7fff, 5), form.Send(WLCMD_GET_PARAMS, 0, 1));

        // Client 1 keeps polling its status, client 2 falls silent and is purged after 30 s.
        Assert.True(TestSupport.WaitUntil(() =>
        {
            form.Send(WLCMD_GET_STATUS, 0, 1);
            return form.Send(WLCMD_GET_PARAMS, 0, 2) == WLERR_INVALID_CLIENT;
        }, 60000));
        Assert.False(form.IsDisposed);

        Assert.Equal(WLERR_NO_ERRORS, form.Send(WLCMD_UNREGISTER, 0, 1));
        Assert.True(TestSupport.WaitUntil(() => form.IsDisposed), "the form did not close with the last client");
    }
}
