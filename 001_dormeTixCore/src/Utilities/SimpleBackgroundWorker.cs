/*
 * Base for a worker that runs a subclass's ThreadStart on its own background thread and logs any
 * exception that escapes it. Stop sets IsTerminating, signals SyncEvent to wake a loop blocked in
 * WaitSyncEvent, raises RequestStop, optionally joins the thread, then raises Stopped. A subclass
 * is expected to loop on WaitSyncEvent and leave once it returns false. StartEx allows a second
 * run by building a fresh thread and clearing the stop state.
 */
using dormeTix.Core.Preferences;
using System;
using System.Threading;

namespace dormeTix.Core.Utilities
{
    public abstract class SimpleBackgroundWorker : IDisposable
    {
        protected Thread thread;

        public bool IsBackground
        {
            get { return thread.IsBackground; }
            protected set { thread.IsBackground = value; }
        }

        public string Name
        {
            get { return thread.Name; }
            protected set { thread.Name = value; }
        }

        protected bool IsTerminating { get; private set; }

        protected AutoResetEvent SyncEvent { get; }

        protected SimpleBackgroundWorker()
        {
            IsTerminating = false;
            thread = new Thread(ThreadStartInternal)
            {
                IsBackground = true
            };
            SyncEvent = new AutoResetEvent(false);
        }

        public event EventHandler RequestStop;

        public event EventHandler Stopped;

        public void Start()
        {
            thread.Start();
        }

        public void StartEx()
        {
            // A clear Unstarted flag means this thread was already started, and a Thread cannot be
            // started twice, so a new one is created.
            if ((thread.ThreadState & ThreadState.Unstarted) == 0)
            {
                thread = new Thread(ThreadStartInternal)
                {
                    IsBackground = true
                };
                IsTerminating = false;
                SyncEvent.Reset();
            }
            thread.Start();
        }

        public void Stop(bool waitTerminate = true)
        {
            // On a worker that was never started, Stop does nothing and raises neither event.
            if ((thread.ThreadState & ThreadState.Unstarted) == 0)
            {
                IsTerminating = true;
                SyncEvent.Set();
                OnRequestStop(EventArgs.Empty);
                if (waitTerminate)
                {
                    thread.Join();
                }
                OnStopped(EventArgs.Empty);
            }
        }

        public void Join(int timeout = -1)
        {
            if ((thread.ThreadState & ThreadState.Unstarted) == 0)
            {
                thread.Join(timeout);
            }
        }

        protected abstract void ThreadStart();

        private void ThreadStartInternal()
        {
            try
            {
                ThreadStart();
            }
            catch (Exception ex)
            {
                // Catching here keeps an escaping exception from ending the process; the thread
                // just ends.
                Preference.Logger.Error(ex);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The thread is stopped and joined before SyncEvent is disposed.
            Stop(true);
            if (disposing)
                SyncEvent.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected bool WaitSyncEvent(int timeout = -1)
        {
            if (IsTerminating)
            {
                return false;
            }
            // Waking by timeout or by a signal other than Stop returns true, so IsTerminating is
            // checked again after waking to tell a stop apart.
            SyncEvent.WaitOne(timeout);
            return !IsTerminating;
        }

        protected virtual void OnRequestStop(EventArgs e)
        {
            RequestStop?.Invoke(this, e);
        }

        protected virtual void OnStopped(EventArgs e)
        {
            Stopped?.Invoke(this, e);
        }
    }
}
