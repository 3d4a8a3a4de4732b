/*
 * Runs a hidden host window for one token's manager process. On load it tags its window handle
 * with a property named by the token, holding the UI thread id, and creates the ClientMgr that
 * WM_WEBLICENSE messages are routed to. On close it removes the property, releases the mutex, and
 * stops and disposes the ClientMgr. Opacity 0 keeps the window invisible.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using DioVISTAMgrLib.Auths;
using DioVISTAMgrLib.Configurations;
using DioVISTAMgrLib.Utilities;
using static DioVISTAMgrLib.IO.Loggers;

namespace DioVISTAMgrLib.Forms;

public partial class MainForm : Form
{
    private string TokenName { get; }
    private Mutex? Mutex { get; set; }
    private ClientMgr? ClientMgr { get; set; }
    private AppConfigurationSection AppConfig { get; }

    [Obsolete("Can be called by designers only", true)]
    public MainForm()
        : this(null, null, null)
    {
    }

    public MainForm(string? tokenName, Mutex? mutex, AppConfigurationSection appConfig)
    {
        this.InitializeComponent();

        this.TokenName = tokenName;
        this.Mutex = mutex;
        this.AppConfig = appConfig;

        // フォームを非表示にする
        this.Opacity = 0;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // If SetProp fails, the Win32 error is logged and the form closes without a ClientMgr, so
        // WndProc drops WM_WEBLICENSE messages.
        if (NativeMethods.SetProp(this.Handle, this.TokenName, (IntPtr)NativeMethods.GetCurrentThreadId()))
        {
            this.ClientMgr = new ClientMgr(this, this.AppConfig);
        }
        else
        {
            AppLog.Error($"SetProp failed: {Marshal.GetLastWin32Error()}");
            Close();
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);

        this.StopProcess();

        AppLog.Info("OnClosed");
    }

    protected override void WndProc(ref Message m)
    {
        // WM_WEBLICENSE goes only to ClientMgr and never reaches base.WndProc; every other message
        // gets default handling.
        if (m.Msg == WebLicenseApi.WM_WEBLICENSE)
        {
            this.ClientMgr?.HandleWebLicense(ref m);
        }
        else
        {
            base.WndProc(ref m);
        }
    }

    private void StopProcess()
    {
        // A null Mutex marks the process as already stopped. The first call clears it, so any
        // later call returns at once.
        if (this.Mutex == null)
        {
            return;
        }

        AppLog.Info("Shutdown");

        NativeMethods.RemoveProp(this.Handle, this.TokenName);
        this.Mutex.Dispose();
        this.Mutex = null;

        this.ClientMgr?.StopProcess();
        this.ClientMgr?.Dispose();
    }
}
