/*
 * Disposable queue with synchronous and awaitable enqueue, a cancellable awaitable dequeue, and
 * ToArray, which returns the items as an array.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace scuxq
{
    internal interface IAsyncQueue<T> : IDisposable
    {
        void Enqueue(T item);

        Task EnqueueAsync(T item);

        Task<T> DequeueAsync(CancellationToken cancellationToken);

        T[] ToArray();
    }
}
