/*
 * Base for a worker whose subclass ThreadStart runs on its own background thread and waits on an
 * auto-reset event between rounds. Stop sets IsTerminating, signals the event, raises RequestStop,
 * optionally joins the thread, then raises Stopped. WaitSyncEvent returns false once a stop is
 * requested, which is how a subclass loop learns to exit. Exceptions escaping ThreadStart are
 * logged and end the thread.
 */
using System;
using System.Threading;

using static DioVISTAMgrLib.IO.Loggers;

namespace DioVISTAMgrLib.Utilities;

internal abstract class BackgroundWorker : IDisposable
{
    public event EventHandler? RequestStop;
    public event EventHandler? Stopped;

    public bool IsTerminating { get; private set; }
    protected Thread Thread { get; private set; }
    protected AutoResetEvent SyncEvent { get; } = new(false);

    protected BackgroundWorker()
    {
        this.Thread = new Thread(ThreadStartInternal) { IsBackground = true };
    }

    public void Start()
    {
        this.Thread.Start();
    }

    public bool Stop(bool waitTerminate = true, int timeout = -1)
    {
        bool result = true;

        this.IsTerminating = true;

        // A clear Unstarted flag means Start was called. A worker that never started just gets the
        // flag set and returns true, with no events raised.
        if ((this.Thread.ThreadState & ThreadState.Unstarted) == 0)
        {
            this.SyncEvent.Set();

            this.OnRequestStop(EventArgs.Empty);

            if (waitTerminate)
            {
                // A timeout of -1 waits without limit. A finite timeout such as 500 that expires
                // makes Stop return false, and Stopped is still raised.
                result = this.Thread.Join(timeout);
            }

            this.OnStopped(EventArgs.Empty);
        }

        return result;
    }

    private void ThreadStartInternal()
    {
        try
        {
            this.ThreadStart();
        }
        catch (Exception e)
        {
            AppLog.Error(e);
        }
    }

    protected abstract void ThreadStart();

    protected virtual void Dispose(bool disposing)
    {
        // Disposal always stops the worker and waits for its thread without a time limit.
        this.Stop(true, -1);

        if (disposing)
        {
            this.SyncEvent.Dispose();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    public bool IsBackground
    {
        get { return this.Thread.IsBackground; }
        protected set { this.Thread.IsBackground = value; }
    }

    public string? Name
    {
        get { return this.Thread.Name; }
        protected set { this.Thread.Name = value; }
    }

    /// <summary>
    /// The flag is checked both before and after waiting, so a Stop during the wait wakes it
    /// through Set and makes it return false. A timeout that expires without a stop returns true.
    /// </summary>
    protected bool WaitSyncEvent(int timeout = -1)
    {
        if (this.IsTerminating)
        {
            return false;
        }

        this.SyncEvent.WaitOne(timeout);

        return !this.IsTerminating;
    }

    protected virtual void OnRequestStop(EventArgs e)
    {
        this.RequestStop?.Invoke(this, e);
    }

    protected virtual void OnStopped(EventArgs e)
    {
        this.Stopped?.Invoke(this, e);
    }
}
