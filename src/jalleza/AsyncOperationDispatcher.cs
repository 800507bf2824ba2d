using System;
using System.ComponentModel;
using System.Threading;

namespace jalleza
{
	internal class AsyncOperationDispatcher
	{
		private readonly AsyncOperation operation;
		private bool completed;
		private bool IsFreeThreaded
		{
			get
			{
				if (operation.SynchronizationContext != null)
				{
					// Only a missing context or the plain base SynchronizationContext counts as
					// free-threaded; derived contexts such as the Windows Forms one get callbacks
					// marshalled to their thread.
					return operation.SynchronizationContext.GetType() == typeof(SynchronizationContext);
				}
				return true;
			}
		}
		private AsyncOperationDispatcher()
		{
			operation = AsyncOperationManager.CreateOperation(this);
		}
		public static AsyncOperationDispatcher Create()
		{
			return new AsyncOperationDispatcher();
		}
		private void EnsureNotCompleted()
		{
			if (completed)
			{
				throw new InvalidOperationException("Operation already completed.");
			}
		}
		public void Complete<T>(bool synchronously, Action<T> callback, T argument)
		{
			EnsureNotCompleted();
			// Marked before the callback runs, so any Post, Send or Complete afterwards, including
			// one made from inside the callback, throws.
			completed = true;
			if (synchronously || IsFreeThreaded)
			{
				callback(argument);
			}
			else
			{
				// PostOperationCompleted also ends the AsyncOperation, so nothing may be posted
				// through it after this.
				operation.PostOperationCompleted(delegate
				{
					callback(argument);
				}, null);
			}
		}
		public void Post<T>(Action<T> callback, T argument)
		{
			EnsureNotCompleted();
			if (IsFreeThreaded)
			{
				callback(argument);
			}
			else
			{
				operation.Post(delegate
				{
					callback(argument);
				}, null);
			}
		}
		public void Send<T>(Action<T> callback, T argument)
		{
			EnsureNotCompleted();
			if (IsFreeThreaded)
			{
				callback(argument);
				return;
			}
			// Blocks the caller until the callback has run on the context's thread, so this must
			// not be called from that thread or the wait never ends.
			using (ManualResetEvent evt = new ManualResetEvent(initialState: false))
			{
				operation.Post(delegate
				{
					try
					{
						callback(argument);
					}
					finally
					{
						evt.Set();
					}
				}, null);
				evt.WaitOne();
			}
		}
	}
}
