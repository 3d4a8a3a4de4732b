using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using dormeTix.Core.Extensions;

namespace dormeTix.Core.Utilities
{
    /// <inheritdoc />
    /// <summary>
    ///     Represents a context for cancellation that allows consumers to observe cancellation requests and dispose
    ///     resources associated with the context. Implements IDisposable to support cleanup of underlying resources.
    /// </summary>
    public class CancellableContext : IDisposable
    {
        private CancellableContextManager manager;
        private readonly object cookie;

        /// <summary>
        ///     Gets the cancellation token that can be used to observe cancellation requests.
        ///     Returns <see cref="F:System.Threading.CancellationToken.None" /> if the internal cancellation token source is not
        ///     initialized.
        /// </summary>
        public CancellationToken Token => cancellationTokenSource?.Token ?? CancellationToken.None;

        /// <summary>
        ///     Gets a value indicating whether cancellation has been requested for the associated
        ///     cancellation token source. Returns false if the cancellation token source is not
        ///     initialized.
        /// </summary>
        public bool IsCancellationRequested => cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested;

        #region Privates

        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        #endregion

        /// <summary>
        ///     Initializes a new instance of the CancellableContext class with no associated context manager.
        ///     Use this constructor to create a standalone context that is not linked to a specific manager.
        /// </summary>
        public CancellableContext()
        {
            this.manager = null;
        }

        internal CancellableContext(CancellableContextManager manager, object cookie)
        {
            this.manager = manager;
            this.cookie = cookie;
        }

        /// <summary>
        /// Only the manager that created this context, identified by its private cookie, can clear
        /// the back reference. A cookie from any other manager, or null for a standalone context's
        /// caller, leaves it unchanged.
        /// </summary>
        internal void Detach(Object cookie)
        {
            if (cookie == this.cookie)
            {
                this.manager = null;
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///     Releases all resources used by the CancellableContext instance and suppresses finalization.
        ///     Call this method when the context is no longer needed to free associated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases resources used by the current instance and optionally releases managed resources.
        ///     Disposes of the cancellation token source and detaches from the manager if disposing is true.
        /// </summary>
        /// <param name="disposing">
        ///     True to release both managed and unmanaged resources; false to release only unmanaged
        ///     resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Clearing the source to null makes a second Dispose do nothing. After disposal, Token
            // returns CancellationToken.None and IsCancellationRequested returns false.
            if (disposing && this.cancellationTokenSource != null)
            {
                this.cancellationTokenSource.Dispose();
                this.cancellationTokenSource = null;
                // The context unregisters itself from its manager so that finished operations do
                // not stay in the map.
                if (this.manager != null)
                {
                    this.manager.Detach(this);
                    this.manager = null;
                }
            }
        }

        /// <summary>
        ///     Requests cancellation using the associated cancellation token source. If the token source is null, this method
        ///     does nothing.
        /// </summary>
        public void Cancel()
        {
            this.cancellationTokenSource?.Cancel();
        }
    }

    /// <inheritdoc />
    /// <summary>
    ///     Manages the creation and cancellation of CancellableContext instances by associating them with unique keys.
    ///     Provides methods to prepare, retrieve, and cancel contexts for asynchronous or cancellable operations.
    /// </summary>
    public class CancellableContextManager : Component
    {
        #region Privates

        private readonly Dictionary<object, CancellableContext> cancellableContextMap =
            new Dictionary<object, CancellableContext>();

        /// <summary>
        /// This cookie is shared with every context this manager creates and is passed back in
        /// Detach to prove ownership.
        /// </summary>
        private readonly Object cookie = new object();

        #endregion

        /// <summary>
        ///     Initializes a new instance of the CancellableContextManager class.
        /// </summary>
        public CancellableContextManager()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the CancellableContextManager class and adds it to the specified container.
        /// </summary>
        /// <param name="container">The component container to which this instance will be added.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when the container is null.</exception>
        public CancellableContextManager(IContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            container.Add(this);
        }

        /// <summary>
        ///     Releases the unmanaged resources used by the CancellableContextManager and optionally releases the managed
        ///     resources.
        /// </summary>
        /// <param name="disposing">
        ///     True to release both managed and unmanaged resources; false to release only unmanaged
        ///     resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.cancellableContextMap.Count > 0)
            {
                // The contexts are disposed but never removed from the map, so the map still holds
                // them after the manager is disposed.
                foreach (CancellableContext context in this.cancellableContextMap.Values)
                {
                    // Detaching before disposing is what keeps this loop valid: with the manager
                    // reference cleared, Dispose does not call back into Detach, so the map is
                    // never changed while it is being enumerated.
                    context.Detach(this.cookie);
                    context.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Creates and registers a new CancellableContext instance associated with a unique new object key.
        /// </summary>
        /// <returns>The newly created CancellableContext instance associated with the generated key.</returns>
        public CancellableContext PrepareContext()
        {
            // A fresh object is used as the key, so it never collides with another entry. The only
            // handle a caller has is the returned context, which can be used for removal through
            // Dispose.
            return this.cancellableContextMap[new object()] = new CancellableContext(this, this.cookie);
        }

        /// <summary>
        ///     Creates and registers a new CancellableContext instance associated with the specified key.
        ///     If a context with the specified key already exists, it is cancelled before creating a new context.
        /// </summary>
        /// <param name="key">The unique identifier for the context to be prepared or replaced.</param>
        /// <returns>The newly created CancellableContext instance associated with the specified key.</returns>
        public CancellableContext PrepareContext(object key)
        {
            // An existing context under this key is cancelled but not disposed. Its owner remains
            // responsible for disposing it, and because Detach matches by value, that later
            // disposal will not remove the replacement.
            this.CancelByKey(key);
            return this.cancellableContextMap[key] = new CancellableContext(this, this.cookie);
        }

        /// <summary>
        ///     Retrieves the CancellableContext associated with the specified key, or null if no such context exists.
        /// </summary>
        /// <param name="key">The key used to identify the cancellable context.</param>
        /// <returns>
        ///     The CancellableContext associated with the specified key, or null if the key is not found in the context
        ///     map.
        /// </returns>
        public CancellableContext GetContext(object key)
        {
            // If the key is absent, GetValue returns null rather than throwing.
            return this.cancellableContextMap.GetValue(key);
        }

        internal void Detach(CancellableContext context)
        {
            // Entries are removed by value rather than by key, because a context does not know its
            // key. This removes the context under whichever key it was registered.
            this.cancellableContextMap.RemoveAll(kvp => kvp.Value == context);
        }

        private void CancelByKey(object key)
        {
            this.cancellableContextMap.GetValue(key)
                ?.Cancel();
        }

        /// <summary>
        ///     Cancels the cancellation token source associated with the specified key, if it exists.
        /// </summary>
        /// <param name="key">The key used to identify the cancellation token source to cancel.</param>
        public void Cancel(Object key)
        {
            this.CancelByKey(key);
        }

        /// <summary>
        ///     Cancels all active cancellable contexts managed by this instance.
        /// </summary>
        public void Cancel()
        {
            // Cancel only signals the token and never modifies the map, so enumerating Values here
            // is valid.
            foreach (CancellableContext context in this.cancellableContextMap.Values)
            {
                context.Cancel();
            }
        }
    }
}
