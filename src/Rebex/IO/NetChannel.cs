/*
 * Turns a socket listener's accepted connections into an IObservable<Socket> stream with a
 * Stopped, Started and Disposed lifecycle, and defines small holders for a channel and its end
 * points. ChannelObservable builds its SocketListener from ListenerOptions and passes itself as
 * the accept callback, so each accepted socket or error is forwarded to the single subscribed
 * observer. StartAsync, StopAsync and DisposeAsync each run a Core method through the
 * AsyncStateHolder, which hands it the current state and a setter. Disposal completes the observer
 * and detaches it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net;

namespace Rebex.IO
{
	internal class ChannelObservable : ISocketAcceptCallback, IObservable<Socket>, IDisposable
	{
		private readonly SocketListener listener;
		/// <summary>
		/// Holds at most one observer; a null value means accepted sockets are closed instead of
		/// delivered.
		/// </summary>
		private IObserver<Socket> observer;

		private readonly AsyncStateHolder<ListenerState> state =
			new AsyncStateHolder<ListenerState>(ListenerState.Stopped);

		public ChannelObservable(ListenerOptions options)
		{
			this.listener = new SocketListener(options.ListenEndPoint, null, this)
			{
				Backlog = options.Backlog,
				ReuseAddress = options.ReuseAddress,
				NoDelay = options.NoDelay
			};
		}

		public void Dispose()
		{
			// Blocks the caller until the asynchronous disposal finishes.
			DisposeAsync().Wait();
		}

		public Task DisposeAsync()
		{
			return state.ExecuteAsync(DisposeCore);
		}

		public Task<EndPoint> StartAsync()
		{
			return state.EvaluateAsync<EndPoint>(StartCore);
		}

		public Task StopAsync()
		{
			return state.ExecuteAsync(StopCore);
		}

		public IDisposable Subscribe(IObserver<Socket> observer)
		{
			// Stores the observer only if none is set; a second Subscribe throws even when it
			// passes the same observer again.
			if (Interlocked.CompareExchange(ref this.observer, observer, null) != null) {
				throw new InvalidOperationException("Only one observer is supported.");
			}
			// Disposing the returned handle clears the slot, which lets a new Subscribe succeed.
			return new ActionDisposable(Unsubscribe);
		}

		private ObjectDisposedException CreateObjectDisposedException()
		{
			return new ObjectDisposedException("ChannelObservable");
		}

		void ISocketAcceptCallback.OnError(LogLevel level, string message, Exception error)
		{
			// CompareExchange with null for both values never changes the field; here it serves
			// only as an atomic read of the current observer.
			IObserver<Socket> currentObserver = Interlocked.CompareExchange(ref observer, null, null);
			if (currentObserver != null) {
				currentObserver.OnError(error);
			}
		}

		void ISocketAcceptCallback.OnAccepted(Socket socket)
		{
			IObserver<Socket> currentObserver = Interlocked.CompareExchange(ref observer, null, null);
			// With no observer to receive it, the accepted connection is shut down and closed, and
			// any exception from that is ignored.
			if (currentObserver == null) {
				try {
					socket.Shutdown(SocketShutdown.Both);
					socket.Close();
				} catch {}
				return;
			}
			currentObserver.OnNext(socket);
		}

		private Task DisposeCore(ListenerState currentState, AsyncStateHolder<ListenerState>.StateSetter setState)
		{
			// The listener is stopped only if it was started and is still listening, then disposed
			// unless an earlier DisposeCore already did so; a repeated disposal therefore only
			// re-runs the observer step.
			if (currentState == ListenerState.Started) {
				if (listener.IsListening) {
					listener.Stop();
				}
			}
			if (currentState != ListenerState.Disposed) {
				listener.Dispose();
			}
			setState(ListenerState.Disposed);
			// Exchange takes the observer and clears the field in one step, so OnCompleted reaches
			// a given subscription at most once.
			IObserver<Socket> currentObserver = Interlocked.Exchange(ref observer, null);
			if (currentObserver != null) {
				currentObserver.OnCompleted();
			}
			return TaskExtension.Done;
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Not applicable.")]
		private Task<EndPoint> StartCore(ListenerState currentState, AsyncStateHolder<ListenerState>.StateSetter setState)
		{
			switch (currentState)
			{
				case ListenerState.Disposed:
					throw CreateObjectDisposedException();

				// Starting twice does no harm: an already started listener just reports its end
				// point again.
				case ListenerState.Started:
					return TaskExtension.FromValue<EndPoint>(listener.LocalEndPoint);

				case ListenerState.Stopped:
					SocketListener helper = listener;
					helper.Start();
					setState(ListenerState.Started);
					return TaskExtension.FromValue<EndPoint>(listener.LocalEndPoint);

				default:
					throw new NotSupportedException();
			}
		}

		private Task StopCore(ListenerState currentState, AsyncStateHolder<ListenerState>.StateSetter setState)
		{
			switch (currentState)
			{
				case ListenerState.Started:
					SocketListener helper = listener;
					helper.Stop();
					setState(ListenerState.Stopped);
					return TaskExtension.Done;

				// Stopping a listener that is stopped or disposed is a no-op rather than an error.
				case ListenerState.Stopped:
				case ListenerState.Disposed:
					return TaskExtension.Done;

				default:
					throw new NotSupportedException();
			}
		}

		private void Unsubscribe()
		{
			observer = null;
		}

		/// <summary>
		/// Stopped is the initial state; Disposed is terminal, since no Core method moves out of
		/// it.
		/// </summary>
		private enum ListenerState
		{
			Stopped,
			Started,
			Disposed
		}
	}

	/// <summary>
	/// Pairs a pending channel with a pending end point; the setters impose no rule linking the two
	/// tasks.
	/// </summary>
	internal class PendingChannel
	{
		private Task<NetChannel> channelTask;
		private Task<EndPoint> endPointTask;
		public Task<NetChannel> ChannelTask
		{
			get { return channelTask; }
			set { channelTask = value; }
		}

		public Task<EndPoint> EndPointTask
		{
			get { return endPointTask; }
			set { endPointTask = value; }
		}
	}

	/// <summary>
	/// <b>NetChannel</b> holds an <see cref="INetChannel"/> together with its local and remote end points.
	/// </summary>
	internal class NetChannel
	{
		private INetChannel channel;
		private EndPoint localEndPoint;
		private EndPoint remoteEndPoint;

		public NetChannel(INetChannel channel, EndPoint localEndPoint, EndPoint remoteEndPoint)
		{
			this.Channel = channel;
			this.LocalEndPoint = localEndPoint;
			this.RemoteEndPoint = remoteEndPoint;
		}

		/// <summary>
		/// Gets the <see cref="INetChannel"/> object.
		/// </summary>
		/// <value>An <see cref="INetChannel"/> object.</value>
		public INetChannel Channel
		{
			get
			{
				return channel;
			}
			set
			{
				channel = value;
			}
		}

		/// <summary>
		///  local socket's ip address and port number.
		/// </summary>
		public EndPoint LocalEndPoint
		{
			get
			{
				return localEndPoint;
			}
			set
			{
				localEndPoint = value;
			}
		}

		/// <summary>
		/// remote peer's ip address and port number
		/// </summary>
		public EndPoint RemoteEndPoint
		{
			get
			{
				return remoteEndPoint;
			}
			set
			{
				remoteEndPoint = value;
			}
		}
	}
}
