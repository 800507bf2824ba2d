using System;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
	/// <summary>
	/// Channel Model. Implements every logic related to the channel operations.
	/// </summary>
	/// <typeparam name="T0">Type to use when creating default channel name.</typeparam>
	internal class ekccp<T0> : aigij
	{
		#region Fields

		/// <summary>
		/// Channel friendly name prefix.
		/// </summary>
		private static readonly string channelNamePrefix;

		/// <summary>
		/// Default channel friendly name prefix.
		/// </summary>
		private static readonly string defaultChannelName;

		/// <summary>
		/// Counter for channel instances, so every instance has unique ID.
		/// </summary>
		private static int instanceCounter;

		/// <summary>
		/// Event completion source signaling channel destruction.
		/// </summary>
		private readonly TaskCompletionSource<object> disposedSource;

		/// <summary>
		/// Used to sync channel destroy methods (avoid race conditions).
		/// </summary>
		private readonly hhalf syncLock;

		/// <summary>
		/// Event completion source signaling channel shutdown completion.
		/// </summary>
		private readonly TaskCompletionSource<object> shutdownSource;

		/// <summary>
		/// Channel state.
		/// </summary>
		private volatile okgof channelState;


		/// <summary>
		/// Number of active read operations.
		/// </summary>
		private int readOperationCount;

		/// <summary>
		/// Number of active send operations.
		/// </summary>
		private int sendOperationCount;

		/// <summary>
		/// Channel unique ID.
		/// </summary>
		private int id;

		/// <summary>
		/// Unique friendly name (based on static friendly name prefix and increasing counter).
		/// </summary>
		private string friendlyName;

		#endregion


		#region Constructions

		/// <summary>
		/// Initializes the <see cref="ekccp&lt;T0&gt;"/> class.
		/// </summary>
		static ekccp()
		{
			// Each closed generic type runs this static constructor once, so every T0 keeps its
			// own prefix, default name and instance counter.
			string typeName = typeof(T0).Name;
			ekccp<T0>.channelNamePrefix = typeName;
			ekccp<T0>.defaultChannelName = apdrl.kmceu(uqmcd, ekccp<T0>.channelNamePrefix);
			ekccp<T0>.instanceCounter = 0;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ekccp&lt;T0&gt;"/> class.
		/// </summary>
		public ekccp()
			: this(ekccp<T0>.defaultChannelName, okgof.rnuma)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ekccp&lt;T0&gt;"/> class.
		/// </summary>
		/// <param name="channelName">
		/// Channel friendly name.
		/// </param><param name="state">
		/// Channel state.
		/// </param>
		/// <exception cref="T:System.ArgumentException">
		/// Thrown when argument does not satisfy method contracts.
		/// </exception>
		private ekccp(string channelName, okgof state)
		{
			// The default value of okgof is rejected, so every channel starts from an explicitly
			// chosen state.
			if (state == default(okgof))
			{
				throw new ArgumentException("state");
			}

			// Interlocked.Increment keeps IDs unique when channels are built on several threads at
			// once; the first channel of a given T0 gets 1.
			ujeev = Interlocked.Increment(ref ekccp<T0>.instanceCounter);
			// A null or empty name falls back to uqmcd; the ID is appended, so a name of "Chan"
			// with ID 3 gives "Chan3".
			utxtz = ((string.IsNullOrEmpty(channelName)) ? (uqmcd) : (channelName)) + ujeev.ToString();
			channelState = state;

			// The lock is built with an initial and maximum count of 1, so at most one state
			// change holds it at a time.
			syncLock = new hhalf(1, 1);
			shutdownSource = new TaskCompletionSource<object>();
			disposedSource = new TaskCompletionSource<object>();
		}

		#endregion


		#region Properties

		/// <summary>
		/// Channel unique ID.
		/// </summary>
		public int ujeev
		{
			get { return id; }
			private set { id = value; }
		}
		/// <summary>
		/// Unique friendly name (constructed with static friendly name prefix and increasing counter).
		/// </summary>
		public string utxtz
		{
			get { return friendlyName; }
			private set { friendlyName = value; }
		}
		/// <summary>
		/// Gets number of active read operations of this channel object.
		/// </summary>
		public int vpwtj
		{
			// CompareExchange with equal values 0 and 0 never changes the counter and serves as an
			// atomic read.
			get { return Interlocked.CompareExchange(ref readOperationCount, 0, 0); }
		}
		/// <summary>
		/// Gets number of active send operations of this channel object.
		/// </summary>
		public int wcuyo
		{
			get { return Interlocked.CompareExchange(ref sendOperationCount, 0, 0); }
		}

		#endregion


		#region Methods


		/// <summary>
		/// Shuts the channel down without any additional shutdown logic.
		/// </summary>
		/// <returns>
		/// Task object which signals the shutdown finish.
		/// </returns>
		internal async Task yexvi()
		{
			// gydql.qsvya is passed as the shutdown logic, so only the state change and the
			// shutdown signal take effect.
			await qgngo(gydql.qsvya).ConfigureAwait(false);
		}

		/// <summary>
		/// Obtains the state of this channel object and returns a task object which can be awaited.
		/// </summary>
		/// <returns>
		/// Task object which can be awaited (contains the state of this channel object).
		/// </returns>
		public async Task<okgof> qokbv()
		{
			// The state is read under the lock, so a caller never sees a state in the middle of a
			// shutdown or disposal.
			await syncLock.kihup().ConfigureAwait(false);
			try
			{
				return channelState;
			}
			finally
			{
				syncLock.cjqat();
			}
		}


		/// <summary>
		/// Increases number of read operations count atomically.
		/// </summary>
		/// <returns>
		/// Result of interlocked increment operation.
		/// </returns>
		public int pkruz()
		{
            // The counters are never checked against zero here, so every increment needs a
            // matching decrement or the count drifts.
            return Interlocked.Increment(ref readOperationCount);
		}

		/// <summary>
		/// Increases number of send operations count atomically.
		/// </summary>
		/// <returns>
		/// Result of interlocked increment operation.
		/// </returns>
		public int ojdmt()
		{
            return Interlocked.Increment(ref sendOperationCount);
		}

		/// <summary>
		/// Decreases number of read operations count atomically.
		/// </summary>
		/// <returns>
		/// Result of interlocked decrement operation.
		/// </returns>
		public int lqoma()
		{
            return Interlocked.Decrement(ref readOperationCount);
		}

		/// <summary>
		/// Decreases number of send operations count atomically.
		/// </summary>
		/// <returns>
		/// Result of interlocked decrement operation.
		/// </returns>
		public int cyimq()
		{
            return Interlocked.Decrement(ref sendOperationCount);
		}

		/// <summary>
		/// Creates a new channel object from specified state.
		/// </summary>
		/// <param name="state">
		/// Channel state.
		/// </param>
		/// <returns>
		/// New channel object.
		/// </returns>
		public ekccp<T0> qxzqb(okgof state)
		{
            // The new channel always takes the uqmcd name and gets its own ID and lock; nothing is
            // shared with this instance.
            return new ekccp<T0>(uqmcd, state);
		}

		/// <summary>
		/// Shuts the channel down. The shutdown logic runs only when the channel is in its initial state.
		/// </summary>
		/// <param name="shutdownLogic">
		/// Closure with proper logic which ensures channel shutdown (different for server and client).
		/// </param>
		/// <returns>
		/// Task object which represents shutdown operation.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown when shutdownLogic parameter is a null reference.
		/// </exception>
		public async Task qgngo(Func<Task> shutdownLogic)
		{
			if (null == shutdownLogic)
			{
				throw new ArgumentNullException("shutdownLogic");
			}

			// The inner task returns the completion task while holding the lock, and awaiting it
			// only after the lock is released lets a second caller wait on the same signal.
			Task shutdownTask = await ShutdownCoreAsync(shutdownLogic).ConfigureAwait(false);
			await shutdownTask.ConfigureAwait(false);
		}

		/// <summary>
		/// Disposes the channel unless it is already disposed.
		/// </summary>
		/// <param name="disposeLogic">
		/// Closure with proper logic which ensures connection disposal (different for server and client).
		/// </param>
		/// <returns>
		/// Task object which represents dispose operation.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown when disposeLogic parameter is a null reference.
		/// </exception>
		public async Task xnrli(Func<Task> disposeLogic)
		{
			if (null == disposeLogic)
			{
				throw new ArgumentNullException("disposeLogic");
			}

			// The dispose signal is awaited only after DisposeCoreAsync has released the lock, the
			// same pattern as shutdown.
			Task disposeTask = await DisposeCoreAsync(disposeLogic).ConfigureAwait(false);
			await disposeTask.ConfigureAwait(false);
		}

		/// <summary>
		/// Gets object string representation.
		/// </summary>
		/// <returns>
		/// Object string representation.
		/// </returns>
		public override string ToString()
		{
            return apdrl.xrqkm("Id: {0}, FriendlyName: {1}, ChannelState: {2}, ReadOperationInProgressCount: {3}, SendOperationInProgressCount: {4}", new object[] { ujeev, utxtz, channelState, vpwtj, wcuyo });
		}

		/// <summary>
		/// Performs given action while holding the channel lock. Exceptions thrown by the action are ignored.
		/// </summary>
		/// <param name="action">
		/// Action which should be performed.
		/// </param>
		/// <returns>
		/// Task object which can be waited.
		/// </returns>
		public async Task kiwbe(Action action)
		{
			if (null == action)
			{
				throw new ArgumentNullException("action");
			}

			// The action runs under the channel lock, so it must not call any method here that
			// takes the lock again, or it waits forever.
			await syncLock.kihup().ConfigureAwait(false);
			try
			{
				try
				{
					// Any exception from the action is swallowed, so the caller cannot tell
					// whether the action succeeded.
					action();
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				syncLock.cjqat();
			}
		}

		/// <summary>
		/// Performs basic checks whether channel can be used after shutdown.
		/// </summary>
		/// <exception cref="T:System.InvalidOperationException">
		/// Thrown when channel has been shut down.
		/// </exception>
		public void xlbsa()
		{
			// The volatile field is read once into a local, so the check sees a single value.
			okgof state = channelState;
			if (state == okgof.yjpzu)
			{
				throw new InvalidOperationException(umwyq);
			}
		}

		/// <summary>
		/// Performs basic checks whether channel can be disposed.
		/// </summary>
		/// <exception cref="T:System.ObjectDisposedException">
		/// Thrown when channel is in disposed state.
		/// </exception>
		public void dweyi()
		{
			if ((channelState == okgof.skysm))
			{
				throw new ObjectDisposedException(typeof(T0).FullName);
			}
		}

		/// <summary>
		/// Disposes inner resources of channel.
		/// </summary>
		/// <param name="disposeLogic">
		/// Closure with logic for internal resources disposal.
		/// </param>
		/// <returns>
		/// Task object which represents internal dispose logic.
		/// </returns>
		private async Task<Task> DisposeCoreAsync(Func<Task> disposeLogic)
		{
			// Once disposed, the lock is no longer usable, so the completed task is returned
			// without taking it.
			if (channelState == okgof.skysm)
			{
				return disposedSource.Task;
			}

			await syncLock.kihup().ConfigureAwait(false);
			try
			{
				// A second dispose call returns the already completed task without running the
				// dispose logic again.
				if (channelState == okgof.skysm)
				{
					return disposedSource.Task;
				}

				// The state is set before the logic runs, so checks made during disposal can
				// already see it.
				SetState(okgof.wghdr);
				await disposeLogic().ConfigureAwait(false);
				return disposedSource.Task;
			}
			catch (Exception)
			{
				// A failure in the dispose logic is not passed on; the channel still ends up
				// disposed and the signal still completes.
				return disposedSource.Task;
			}
			finally
			{
				// The finally block always ends in the disposed state, even after the early return
				// for an already disposed channel.
				SetState(okgof.skysm);
				disposedSource.TrySetResult(null);

				syncLock.cjqat();
				// The lock is disposed right after it is released, so any later call that takes
				// the lock acts on a disposed lock.
				syncLock.Dispose();
			}
		}

		/// <summary>
		/// Shutdowns inner channel resources.
		/// </summary>
		/// <param name="shutdownLogic">
		/// Closure with inner shutdown logic.
		/// </param>
		/// <returns>
		/// Task object which represents inner shutdown logic.
		/// </returns>
		private async Task<Task> ShutdownCoreAsync(Func<Task> shutdownLogic)
		{
			await syncLock.kihup().ConfigureAwait(false);
			try
			{
				// Shutdown logic runs only from state rnuma; any other state faults the signal,
				// unless it has already completed, and returns it.
				if (channelState != okgof.rnuma)
				{
					if (!shutdownSource.Task.IsCompleted)
					{
						shutdownSource.TrySetException(new InvalidOperationException("Unexpected method call."));
					}

					return shutdownSource.Task;
				}

				SetState(okgof.icxcx);
				await shutdownLogic().ConfigureAwait(false);
				return shutdownSource.Task;
			}
			catch (Exception ex)
			{
				// The exception is kept in the shutdown task rather than thrown here, so callers
				// see it when they await that task.
				shutdownSource.TrySetException(ex);
				return shutdownSource.Task;
			}
			finally
			{
				// The state is set to yjpzu even after a failed shutdown, and TrySetResult has no
				// effect if an exception was already set.
				SetState(okgof.yjpzu);
				shutdownSource.TrySetResult(null);
				syncLock.cjqat();
			}
		}

		private void SetState(okgof state)
		{
			channelState = state;
		}

		#endregion
	}
}
