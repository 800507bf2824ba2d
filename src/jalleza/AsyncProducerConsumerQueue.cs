/*
 * Runs asynchronous actions strictly one after another, in call order. Each caller atomically
 * swaps a fresh TaskCompletionSource task into m_prevTask, awaits the task it displaced, runs its
 * action, and then completes its own source to admit the next caller. Dispose cancels the token,
 * so new callers fail at once and callers already queued fail when their turn comes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
    internal class AsyncProducerConsumerQueue : IDisposable
    {
        private Task m_prevTask = Task.CompletedTask;
        private readonly CancellationTokenSource m_cancellation = new CancellationTokenSource();

        private async Task<TaskCompletionSource<object>> EnterAsync()
        {
            this.m_cancellation.Token.ThrowIfCancellationRequested();
            TaskCompletionSource<object> taskCompletionSource = new TaskCompletionSource<object>();
            // The exchange fixes the order. For calls A, B and C in sequence, B waits on A's
            // source and C waits on B's, however long each action takes.
            Task prevTask = Interlocked.Exchange<Task>(ref this.m_prevTask, taskCompletionSource.Task);
            try
            {
                // A predecessor that faulted or was canceled still counts as finished, so one
                // failure does not stall the chain.
                await prevTask.ConfigureAwait(false);
            }
            catch
            {
            }
            this.ConfigureCancellation(taskCompletionSource);
            return taskCompletionSource;
        }

        private void ConfigureCancellation(TaskCompletionSource<object> task)
        {
            // After Dispose, the caller's own source is canceled before it throws, so the caller
            // behind it wakes up and cancels in turn.
            if (this.m_cancellation.IsCancellationRequested)
            {
                task.SetCanceled();
                this.m_cancellation.Token.ThrowIfCancellationRequested();
            }
        }

        public async Task EnqueueAsync(
          Func<Task> action,
          Action<Task> onCompletionCallback = null)
        {
            TaskCompletionSource<object> exitHandler = await this.EnterAsync().ConfigureAwait(false);
            try
            {
                Task task = action();
                await task.ConfigureAwait(false);
                // Runs only after a successful await, since a faulted or canceled task throws at
                // the await. It also runs before the next caller is admitted.
                if (onCompletionCallback != null)
                    onCompletionCallback(task);
            }
            finally
            {
                // Completed even when the action throws; without this, every later caller would
                // wait forever.
                exitHandler.SetResult((object)null);
            }
        }

        public async Task<T> EnqueueAsync<T>(
          Func<Task<T>> action,
          Action<Task<T>> onCompletionCallback = null)
        {
            TaskCompletionSource<object> exitHandler = await this.EnterAsync().ConfigureAwait(false);
            try
            {
                Task<T> task = action();
                await task.ConfigureAwait(false);
                if (onCompletionCallback != null)
                    onCompletionCallback(task);
                return task.Result;
            }
            finally
            {
                exitHandler.SetResult((object)null);
            }
        }

        public void Dispose()
        {
            this.m_cancellation.Cancel();
        }
    }
}
