using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DioVISTAMgrLib.Forms.Progress;

/// <summary>
/// Shows a progress window over an owner while a task runs; disposing the scope disposes the
/// window.
/// </summary>
internal sealed class ProgressScope : IDisposable
{
    private readonly ProgressForm form = new();

    public string MessageText
    {
        get => form.MessageText;
        set => form.MessageText = value;
    }

    /// <summary>
    /// Starts the task once the window is shown and keeps messages running modally until it ends.
    /// Returns its result; its exception reaches the caller as thrown, not wrapped.
    /// </summary>
    public T Invoke<T>(IWin32Window owner, Func<Task<T>> func)
    {
        Task<T>? task = null;
        async void Run(object? sender, EventArgs e)
        {
            form.Shown -= Run;
            form.IsBusy = true;
            try
            {
                task = func();
                await task;
            }
            catch (Exception ex)
            {
                // The caller sees it through the task below; a throw before any task is made
                // becomes one.
                task ??= Task.FromException<T>(ex);
            }
            form.IsBusy = false;
            form.Close();
        }
        form.Shown += Run;
        form.ShowDialog(owner);
        return task!.GetAwaiter().GetResult();
    }

    public void Dispose()
    {
        form.Dispose();
    }
}
