/*
 * Disposes a fixed group of disposables together, skipping null entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dormeTix.Core.Utilities
{
    public sealed class SimpleCompositeDisposable : IDisposable
    {
        private readonly IDisposable[] _disposables;

        public SimpleCompositeDisposable(params IDisposable[] disposables)
        {
            if (disposables == null)
            {
                throw new ArgumentNullException(nameof(disposables));
            }
            // The params array is kept by reference, while the enumerable overload copies its
            // items into a new array when constructed.
            _disposables = disposables;
        }

        public SimpleCompositeDisposable(IEnumerable<IDisposable> disposables)
        {
            if (disposables == null)
            {
                throw new ArgumentNullException(nameof(disposables));
            }
            _disposables = disposables.ToArray();
        }

        /// <summary>
        /// Entries are disposed in array order, and every call to Dispose repeats the whole pass.
        /// </summary>
        public void Dispose()
        {
            foreach (var disposable in _disposables)
            {
                disposable?.Dispose();
            }
        }
    }
}
