/*
 * Provides an awaitable lock: LockAsync waits on a SemaphoreSlim and returns a Releaser whose
 * Dispose frees it, so callers hold it inside a using block.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Meldera.Extensibility.ApiClient.Utilities
{
    public class AsyncLock
    {
        public class Releaser : IDisposable
        {
            readonly AsyncLock _asyncLock;

            internal Releaser(AsyncLock asyncLock)
            {
                _asyncLock = asyncLock;
            }

            public void Dispose()
            {
                _asyncLock._semaphore.Release();
            }
        }

        /// <summary>
        /// An initial count of 1 lets only one holder in at a time.
        /// </summary>
        readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        public async Task<Releaser> LockAsync()
        {
            await _semaphore.WaitAsync().ConfigureAwait(false);

            return new Releaser(this);
        }
    }
}
