using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DioVISTAMgrLib.Auths;
using DioVISTAMgrLib.Configurations;
using LicenseServer;
using Xunit;

namespace DioVISTAMgrLib.Tests;

/// <summary>Settings as App.config would give them, pointing at a chosen licence server.</summary>
internal sealed class TestAppConfig : AppConfigurationSection
{
    public TestAppConfig(string authUri) => this["authUri"] = authUri;
}

internal static class TestSupport
{
    /// <summary>
    /// The one UI thread of the test process, kept for its whole life: Mono posts every WinForms
    /// await continuation to the thread that made the first synchronization context.
    /// </summary>
    public static Control Ui { get; private set; } = null!;

    /// <summary>
    /// Also: Account and the token cache keep their files under LocalApplicationData; the test
    /// process gets a temp folder for it, set before those classes first load, removed at the end.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize()
    {
        var home = Path.Combine(Path.GetTempPath(), "diovistamgr-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        // xunit runs the tests in an AppDomain of their own, which is unloaded before the process exits.
        EventHandler remove = (s, e) => { if (Directory.Exists(home)) Directory.Delete(home, true); };
        AppDomain.CurrentDomain.ProcessExit += remove;
        AppDomain.CurrentDomain.DomainUnload += remove;

        var ready = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Ui = new Control();
            Ui.CreateControl();
            ready.Set();
            Application.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>The refusing licence-server stand-in on a free port, with WebAuth set up for it.</summary>
    public static RefusingLicenseServer StartLicenseServer(out string uri)
    {
        var port = FreePort();
        uri = $"http://127.0.0.1:{port}";
        WebAuth.Initialize(null!, uri).GetAwaiter().GetResult();
        return new RefusingLicenseServer(port);
    }

    /// <summary>Creates and shows a form on the UI thread.</summary>
    public static T Show<T>(Func<T> create) where T : Form
    {
        return OnUiThread(Ui, () =>
        {
            var form = create();
            form.Show();
            return form;
        });
    }

    /// <summary>
    /// Runs the function on the control's thread and waits for it. (Mono's Invoke ran MainForm's
    /// delegates on the calling thread here; BeginInvoke posts them to the form's own thread.)
    /// </summary>
    public static T OnUiThread<T>(Control control, Func<T> function)
    {
        return (T)control.EndInvoke(control.BeginInvoke(function));
    }

    /// <summary>Polls until the condition holds or the time runs out.</summary>
    public static bool WaitUntil(Func<bool> condition, int milliseconds = 30000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            Thread.Sleep(50);
        }
        return true;
    }
}
