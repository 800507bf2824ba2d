/*
 * Pairs a thread-safe inner collection with m_semaphore, which starts at zero and is released once
 * per added item. DequeueAsync waits on the semaphore and then takes one item in a continuation.
 * The order of items follows the inner collection; the default ConcurrentQueue gives first-in,
 * first-out.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
    internal class SimpleAsyncProducerConsumerCollection<T> : IAsyncProducerConsumerCollection<T>, IDisposable
    {
        private const string c_failed_add = "Could not add item to the collection.";
        private const string c_failed_take = "Could not take item from the collection.";

        private readonly IProducerConsumerCollection<T> m_innerCollection;

        private readonly AsyncSemaphore m_semaphore;

        /// <summary>
        /// Cached method-group delegate, used as the ContinueWith callback on every dequeue.
        /// </summary>
        private readonly Func<Task, T> m_dequeueInternalFunc;

        public SimpleAsyncProducerConsumerCollection()
            : this(new ConcurrentQueue<T>())
        {
        }

        public SimpleAsyncProducerConsumerCollection(IProducerConsumerCollection<T> innerCollection)
        {
            if (innerCollection is null)
                throw new System.ArgumentNullException(nameof(innerCollection));
            this.m_innerCollection = innerCollection;
            // Starts at 0 with a ceiling of int.MaxValue, so the first dequeue has nothing to
            // claim until an item is added.
            this.m_semaphore = new AsyncSemaphore(0, int.MaxValue);
            this.m_disposed = false;
            this.m_dequeueInternalFunc = new Func<Task, T>(this.DequeueInternal);
        }

        public void Enqueue(T item)
        {
            this.ThrowIfDisposed();
            this.EnqueueInternal(item);
        }

        public System.Threading.Tasks.Task EnqueueAsync(
            T item)
        {
            this.ThrowIfDisposed();
            this.EnqueueInternal(item);
            return AsyncHelper.CompletedTask;
        }

        public Task<T> DequeueAsync(CancellationToken cancellationToken)
        {
            this.ThrowIfDisposed();
            return this.DequeueInternalAsync(cancellationToken);
        }

        public T[] ToArray()
        {
            this.ThrowIfDisposed();
            return this.m_innerCollection.ToArray();
        }

        private bool m_disposed;

        public void Dispose()
        {
            if (this.m_disposed)
                return;
            AsyncHelper.RunSync(new Action(this.DisposeAsync));
            this.m_disposed = true;
        }

        protected void ThrowIfDisposed()
        {
            if (this.m_disposed)
                throw new ObjectDisposedException("SimpleAsyncProducerConsumerCollection");
        }

        private Task<T> DequeueInternalAsync(CancellationToken cancellationToken)
        {
            // NotOnFaulted and NotOnCanceled make a failed or canceled wait skip the take, and the
            // returned task then ends Canceled. ExecuteSynchronously runs the take on the thread
            // that completed the wait, and CancellationToken.None keeps the continuation itself
            // from being canceled.
            return this.m_semaphore.WaitAsync(cancellationToken).ContinueWith<T>(this.m_dequeueInternalFunc, CancellationToken.None, TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        private T DequeueInternal()
        {
            T result;
            // A failed take after a successful wait turns the returned task into a faulted one
            // carrying InvalidOperationException.
            if (!this.m_innerCollection.TryTake(out result))
                throw new System.InvalidOperationException(c_failed_take);
            return result;
        }

        private void EnqueueInternal(T item)
        {
            // Release follows only a successful add, so each release stands for an item that is
            // already stored.
            if (!this.m_innerCollection.TryAdd(item))
                throw new System.InvalidOperationException(c_failed_add);
            this.m_semaphore.Release();
        }

        /// <summary>
        /// Adapter with the Func&lt;Task, T&gt; shape; it ignores the completed wait task.
        /// </summary>
        private T DequeueInternal(Task task)
        {
            return this.DequeueInternal();
        }

        private void DisposeAsync()
        {
            // Disposing the semaphore is the only cleanup; the inner collection and its items are
            // left as they are.
            this.m_semaphore.Dispose();
        }
    }
}
