/*
 * Keeps a lock-guarded first-in, first-out queue of items that is also its own awaiter, so a
 * consumer can await the collection directly and resume once an item is queued. DequeueAsync
 * stores the cancellation token through WithCancellation and then awaits this instance.
 * IsCompleted reports whether items are waiting, OnCompleted parks the consumer's continuation in
 * a single slot, and GetResult takes the item. Producers push under the same Monitor and then
 * release any parked continuation, inline or on the thread pool. The token, continuation,
 * registration and stored exception live on the instance, so only one pending await is tracked at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
    internal class AsyncProducerConsumerCollection<T> : IAsyncProducerConsumerCollection<T>, IDisposable, INotifyCompletion
    {
        private const string c_awaiter_failed = "Awaiter operation failed.";

        /// <summary>
        /// Holds the items and is also the Monitor object for every lock in the class.
        /// </summary>
        private readonly Queue<T> m_innerCollection = new Queue<T>();
        /// <summary>
        /// When true, a released continuation runs on the thread that released it; when false,
        /// which the parameterless constructor passes, it is queued to the thread pool.
        /// </summary>
        private readonly bool m_tryInlineContinuations;

        public AsyncProducerConsumerCollection()
            : this(false)
        {
        }

        public AsyncProducerConsumerCollection(bool tryInlineContinuations)
        {
            this.m_tryInlineContinuations = tryInlineContinuations;
            this.m_token = CancellationToken.None;
            this.m_continuation = null;
            this.m_disposed = false;
            this.m_exception = null;
        }

        public void Enqueue(T item)
        {
            this.ThrowIfDisposed();
            this.EnqueueInternal(item);
        }

        public Task EnqueueAsync(
          T item)
        {
            this.ThrowIfDisposed();
            this.EnqueueInternal(item);
            // By this point the item is already queued and any parked consumer has been released.
            return AsyncHelper.CompletedTask;
        }

        public async Task<T> DequeueAsync(CancellationToken cancellationToken)
        {
            this.ThrowIfDisposed();
            // Awaiting the instance goes through GetAwaiter, IsCompleted, OnCompleted and
            // GetResult below. The token must be set first, because OnCompleted registers it and
            // GetResult checks it.
            AsyncTakeCommittable taken = await this.WithCancellation(cancellationToken);
            // A canceled take carries no item, so Item throws OperationCanceledException here
            // instead of returning default(T).
            return taken.Item;
        }

        public AsyncProducerConsumerCollection<T> WithCancellation(
          CancellationToken cancellationToken)
        {
            this.ThrowIfDisposed();
            // Stored without the lock and overwritten by each call, so it applies to the next
            // await on this instance.
            this.m_token = cancellationToken;
            return this;
        }

        public T[] ToArray()
        {
            this.ThrowIfDisposed();
            Queue<T> innerCollection = this.m_innerCollection;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(innerCollection, ref lockTaken);
                return this.m_innerCollection.ToArray();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(innerCollection);
            }
        }

        public void Dispose()
        {
            if (this.m_disposed)
                return;
            // Removes the token registration first, so a later cancellation no longer reaches
            // ContinuationCallback.
            AsyncHelper.RunSync(new Action(this.DisposeAsync));
            this.m_disposed = true;
            // A continuation that is still parked is resumed on the thread pool. Because
            // m_disposed is already set, its GetResult throws ObjectDisposedException, so the
            // consumer does not stay suspended.
            Action continuation;
            lock (this.m_innerCollection)
            {
                continuation = this.m_continuation;
                this.m_continuation = (Action)null;
            }
            if (continuation != null)
                ThreadPool.QueueUserWorkItem(AsyncProducerConsumerCollection<T>.sm_invokeContinuationWorkItemCallback, continuation);
        }

        protected void ThrowIfDisposed()
        {
            if (this.m_disposed)
                throw new ObjectDisposedException("SimpleAsyncProducerConsumerCollection");
        }

        private void EnqueueInternal(T item)
        {
            AsyncProducerConsumerCollection<T>.EnqueueInternal(this, item, true);
        }

        /// <summary>
        /// Returning this makes the collection itself awaitable, and the members below act as its
        /// awaiter.
        /// </summary>
        public AsyncProducerConsumerCollection<T> GetAwaiter()
        {
            return this;
        }

        /// <summary>
        /// True when at least one item is queued, which lets the await skip OnCompleted and call
        /// GetResult at once.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                this.ThrowIfDisposed();
                Queue<T> innerCollection = this.m_innerCollection;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(innerCollection, ref lockTaken);
                    return this.m_innerCollection.Count > 0;
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(innerCollection);
                }
            }
        }

        /// <summary>
        /// Runs when the await resumes. Under the lock, a stored exception is checked first, then a
        /// canceled token yields the empty default result, and otherwise the head item is dequeued
        /// and converted implicitly. On an empty queue, Queue.Dequeue throws
        /// InvalidOperationException.
        /// </summary>
        public AsyncTakeCommittable GetResult()
        {
            this.ThrowIfDisposed();
            try
            {
                Queue<T> innerCollection = this.m_innerCollection;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(innerCollection, ref lockTaken);
                    if (this.m_exception != null)
                        throw new InvalidOperationException(c_awaiter_failed, this.m_exception);
                    if (this.m_token.IsCancellationRequested)
                        return default(AsyncTakeCommittable);
                    return this.DequeueInternal();
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(innerCollection);
                }
            }
            finally
            {
                // Runs on every exit after the disposed check: it resets the stored exception and
                // releases the token registration, so the next await starts clean.
                this.m_exception = null;
                if (this.m_token.CanBeCanceled)
                    this.m_registration.Dispose();
            }
        }

        /// <summary>
        /// The result of one take: either an item, or, as default(AsyncTakeCommittable) with
        /// m_hasItem false, a cancellation marker.
        /// </summary>
        public struct AsyncTakeCommittable
        {
            private T m_item;
            private bool m_hasItem;

            public AsyncTakeCommittable(T item)
            {
                this.m_item = item;
                this.m_hasItem = true;
            }

            /// <summary>
            /// Lets GetResult return the dequeued T directly. Any converted value, including
            /// default(T), counts as a real item.
            /// </summary>
            public static implicit operator AsyncTakeCommittable(T item)
            {
                return new AsyncTakeCommittable(item);
            }

            public T Item
            {
                get
                {
                    if (this.IsCanceled)
                        throw new OperationCanceledException();
                    return this.m_item;
                }
            }

            public bool IsCanceled
            {
                get
                {
                    return !this.m_hasItem;
                }
            }

            public bool HasItem
            {
                get
                {
                    return this.m_hasItem;
                }
            }
        }


        private bool m_disposed;

        public void OnCompleted(
            Action continuation)
        {
            this.ThrowIfDisposed();
            // First check: if an item is already waiting, the continuation runs synchronously on
            // the caller's thread.
            bool flag = false;
            Queue<T> innerCollection = this.m_innerCollection;
            bool lockTaken1 = false;
            try
            {
                Monitor.Enter(innerCollection, ref lockTaken1);
                if (this.m_innerCollection.Count > 0)
                    flag = true;
            }
            finally
            {
                if (lockTaken1)
                    Monitor.Exit(innerCollection);
            }
            if (flag)
            {
                continuation.Invoke();
            }
            else
            {
                // Otherwise the continuation is parked and registered with the token. An
                // already-canceled token runs ContinuationCallback inside Register, and Monitor
                // reentrancy lets that callback take this same lock and resume the consumer right
                // away.
                Queue<T> queue = this.m_innerCollection;
                bool lockTaken2 = false;
                try
                {
                    Monitor.Enter(queue, ref lockTaken2);
                    try
                    {
                        this.m_continuation = continuation;
                        if (this.m_token.CanBeCanceled)
                            this.m_registration = this.m_token.Register(sm_continuationCallbackAction, this);

                    }
                    catch (Exception exception)
                    {
                        // A registration failure is kept so that GetResult rethrows it wrapped in
                        // InvalidOperationException.
                        this.m_exception = exception;
                    }
                }
                finally
                {
                    if (lockTaken2)
                        Monitor.Exit(queue);
                }
                // Re-checks without adding an item. For example, a producer that enqueued between
                // the first check and the parking saw no continuation; this call then sees Count 1
                // and releases the waiter.
                AsyncProducerConsumerCollection<T>.EnqueueInternal(this, default(T), false);
            }
        }

        /// <summary>
        /// Shared by producers, which pass executeContinuation true and add the item, and by
        /// OnCompleted's re-check, which passes false and adds nothing.
        /// </summary>
        private static void EnqueueInternal(
          AsyncProducerConsumerCollection<T> _this,
          T item,
          bool executeContinuation)
        {
            Action continuation = (Action)null;
            bool clearContinuation = false;
            try
            {
                Queue<T> innerCollection = _this.m_innerCollection;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(innerCollection, ref lockTaken);
                    try
                    {
                        try
                        {
                            // Here | binds tighter than &&, so the slot is cleared when a waiter
                            // exists and either items remain or one is being added. Example: with
                            // a parked waiter, Enqueue(5) on an empty queue gives true && (false |
                            // true) = true, so 5 is queued and the waiter is released.
                            clearContinuation = _this.m_continuation != null && _this.m_innerCollection.Count > 0 | executeContinuation;
                            continuation = _this.m_continuation;
                            if (executeContinuation)
                                _this.m_innerCollection.Enqueue(item);
                            // Returns when there is no waiter or nothing is queued. In both cases
                            // clearContinuation is false, so a parked waiter stays parked.
                            if (continuation == null || _this.m_innerCollection.Count == 0)
                                return;
                        }
                        catch (Exception)
                        {
                            clearContinuation = true;
                            throw;
                        }
                    }
                    finally
                    {
                        if (clearContinuation)
                            _this.m_continuation = (Action)null;
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(innerCollection);
                }
                // The continuation runs only after the lock is released. On the inline path the
                // local is nulled first, so if the continuation throws, the catch below does not
                // schedule it again.
                if (_this.m_tryInlineContinuations)
                {
                    Action inlineContinuation = continuation;
                    continuation = (Action)null;
                    inlineContinuation();
                }
                else
                    ThreadPool.QueueUserWorkItem(AsyncProducerConsumerCollection<T>.sm_invokeContinuationWorkItemCallback, continuation);
            }
            catch (Exception ex)
            {
                // The failure is recorded for the next GetResult. A continuation that has not
                // started yet is still queued, so the consumer wakes up and sees the failure.
                _this.m_exception = ex;
                if (continuation != null)
                    ThreadPool.QueueUserWorkItem(AsyncProducerConsumerCollection<T>.sm_invokeContinuationWorkItemCallback, continuation);
            }
        }

        /// <summary>
        /// Called only from GetResult, which holds the lock.
        /// </summary>
        private T DequeueInternal()
        {
            return this.m_innerCollection.Dequeue();
        }

        /// <summary>
        /// Cancellation path, invoked through the token registration. Unlike EnqueueInternal, it
        /// runs an inline continuation while still holding the lock; Monitor is reentrant, so
        /// GetResult on the same thread can take the lock again. The resumed consumer sees
        /// IsCancellationRequested and gets the empty result.
        /// </summary>
        private static void ContinuationCallback(AsyncProducerConsumerCollection<T> _this)
        {
            Action continuation = (Action)null;
            bool clearContinuation = false;
            try
            {
                Queue<T> innerCollection = _this.m_innerCollection;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(innerCollection, ref lockTaken);
                    try
                    {
                        clearContinuation = _this.m_continuation != null;
                        continuation = _this.m_continuation;
                        if (continuation == null)
                            return;
                        if (_this.m_tryInlineContinuations)
                        {
                            Action inlineContinuation = continuation;
                            continuation = (Action)null;
                            inlineContinuation();
                        }
                        else
                            ThreadPool.QueueUserWorkItem(AsyncProducerConsumerCollection<T>.sm_invokeContinuationWorkItemCallback, continuation);
                    }
                    finally
                    {
                        if (clearContinuation)
                            _this.m_continuation = (Action)null;
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(innerCollection);
                }
            }
            catch (Exception ex)
            {
                _this.m_exception = ex;
                if (continuation != null)
                    ThreadPool.QueueUserWorkItem(AsyncProducerConsumerCollection<T>.sm_invokeContinuationWorkItemCallback, continuation);
            }
        }

        /// <summary>
        /// One shared WaitCallback for every thread-pool dispatch; its state object is the Action
        /// to invoke.
        /// </summary>
        private static readonly WaitCallback sm_invokeContinuationWorkItemCallback = new WaitCallback((object o) => ((Action)o).Invoke());

        /// <summary>
        /// The single parked consumer continuation. It is null when nobody waits or after it has
        /// been taken for release.
        /// </summary>
        private Action m_continuation;

        /// <summary>
        /// Set by a failed registration or dispatch; GetResult rethrows it and then clears it.
        /// </summary>
        private Exception m_exception;

        private CancellationToken m_token;

        /// <summary>
        /// Assigned only when the token can be canceled; otherwise it keeps its default value.
        /// </summary>
        private CancellationTokenRegistration m_registration;

        /// <summary>
        /// Registered with the token, with this instance passed as its state.
        /// </summary>
        private static readonly Action<object> sm_continuationCallbackAction = (Action<object>)(collection => AsyncProducerConsumerCollection<T>.ContinuationCallback((AsyncProducerConsumerCollection<T>)collection));

        private void DisposeAsync()
        {
            this.m_registration.Dispose();
        }
    }
}
