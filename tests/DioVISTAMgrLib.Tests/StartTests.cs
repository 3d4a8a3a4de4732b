/*
 * Checks the program's start through the command-line parser. Bad arguments give exit code 2. A
 * --token run blocks its STA thread on a hidden MainForm until the form closes, and then the call
 * returns 0. While the form is open, its window holds a property named after the token whose value
 * is that thread's id.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DioVISTAMgrLib.Forms;
using DioVISTAMgrLib.Utilities;
using Xunit;

namespace DioVISTAMgrLib.Tests;

public class StartTests
{
    /// <summary>
    /// Reads a named window property; the result is zero when the window has none.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetPropW", CharSet = CharSet.Unicode)]
    private static extern IntPtr GetProp(IntPtr hWnd, string name);

    [Fact]
    public void BadCommandLineGives2_TokenStartsOneHiddenFormPerToken()
    {
        Assert.False(CommandLineParser.Parse(new[] { "--token" }, out var exitCode));
        Assert.Equal(2, exitCode);
        CommandLineParser.Parse(new[] { "-t", "x" }, out exitCode);
        Assert.Equal(2, exitCode);

        var token = "T" + Guid.NewGuid().ToString("N");
        exitCode = -1;
        var succeeded = false;
        // Parse blocks until the form closes, so it runs on a thread of its own set to STA, which
        // WinForms forms need.
        var thread = new Thread(() => succeeded = CommandLineParser.Parse(new[] { "--token", token }, out exitCode));
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();

        MainForm? form = null;
        Assert.True(TestSupport.WaitUntil(() =>
        {
            try
            {
                form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
            }
            catch (InvalidOperationException)
            {
                // The list changed on the form's thread meanwhile.
            }
            return form?.Created == true;
        }));
        var (handle, threadId, opacity) = TestSupport.OnUiThread(form!, () => (form!.Handle, NativeMethods.GetCurrentThreadId(), form.Opacity));
        Assert.Equal(0.0, opacity);
        // The test polls for the property before comparing its value with the form thread's id.
        Assert.True(TestSupport.WaitUntil(() => GetProp(handle, token) != IntPtr.Zero));
        Assert.Equal((IntPtr)threadId, GetProp(handle, token));

        // A second start with the same token returns at once.
        CommandLineParser.Parse(new[] { "--token", token }, out var secondExitCode);
        Assert.Equal(2, secondExitCode);
        Assert.True(thread.IsAlive);

        TestSupport.OnUiThread(form, () => { form.Close(); return 0; });
        Assert.True(thread.Join(10000));
        Assert.Equal(0, exitCode);
        Assert.True(succeeded);
        // Closing the form also removed the property.
        Assert.Equal(IntPtr.Zero, GetProp(handle, token));
    }
}
