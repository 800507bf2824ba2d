/*
 * Wraps a lower-layer duplex transport in a TLS 1.3 data flow built by a factory, and routes
 * application reads and writes through that flow's sender and receiver. The constructor builds the
 * flow first, because its status, sender and receiver are used by every later call, and the self
 * return lock is derived from that receiver. Receive and send calls wait for the status's identity
 * task before touching application data, so payload waits until that task completes. Shutdown and
 * disposal run in the order sender, lower layer, data flow, and each step logs and swallows its
 * own exception so the next step still runs.
 */
namespace jalleza
{
	using System;
	using System.Diagnostics;
	using System.Linq;
	using System.Net.Sockets;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography.X509Certificates;
	using System.Threading;
	using System.Threading.Tasks;

	using Rebex;
	using Rebex.Net;
	
	/// <summary>
	/// Represents a secured TLS1.3 channel. Provides <see cref="ReceiveAsync"/> and <see cref="SendAsync"/>. 
	/// </summary>
	internal class Tls13Channel : ITlsServerChannel, IDualAsync, ISender, IDisposableAsync, IDisposable, ICommunicationChannel, IShutdownable, IReceiver, IDuplexChannel, IReturnMust
	{
		const string ThisClassName = nameof(Tls13Channel);
		/// <summary>
		/// Shared by all instances and incremented atomically in assignObjectId, so the first
		/// channel created gets id 1, the next 2, and so on.
		/// </summary>
		static int objectCounter;
		readonly int                       objectId;
		readonly IDualAsync                lowerLayer;
		readonly Log                       log;
		readonly Tls13ChannelSettings      endPointData;
		readonly DataFlowEntryNodesFactory dataFlowEntryNodesFactory;

		/// <summary>
		/// Set together with appDataReceiver and appDataSender from the same tlsDataFlow in
		/// createDataFlows, so all three always describe one flow.
		/// </summary>
		Status                         status;

		/// <summary> TLS1.3 data flow built on top of the lower layer. </summary>
		TlsDataFlow                    tlsDataFlow;
		IReceiver                      appDataReceiver;
		ISender                        appDataSender;
		/// <summary>
		/// Marked not owned; DisposeAsync never disposes either lock, only the data flow and the
		/// lower layer.
		/// </summary>
		[NotOwned]
		Maybe<IReturnMust>             selfReturnLock;
		[NotOwned]
		Maybe<IReturnMust>             lowerLayerReturnLock;
		
		/// <summary>
		/// Set in the finally block of DisposeAsync, which makes any later DisposeAsync call return
		/// at once.
		/// </summary>
		bool disposed;

		public Tls13Channel(IDualAsync lowerLayer, DataFlowEntryNodesFactory dataFlowEntryNodesFactory, Tls13ChannelSettings tls13ChannelSettings)
			: this(lowerLayer, dataFlowEntryNodesFactory, DefaultLog.Instance, tls13ChannelSettings)
		{
		}
		
		/// <param name="log">      If null, the default log instance will be used. </param>
		public Tls13Channel(IDualAsync lowerLayer, DataFlowEntryNodesFactory dataFlowEntryNodesFactory, Log log, Tls13ChannelSettings channelSettings)
		{
			if (lowerLayer == null)
				throw new ArgumentNullException(nameof(lowerLayer));
			if (dataFlowEntryNodesFactory == null)
				throw new ArgumentNullException(nameof(dataFlowEntryNodesFactory));
			if (channelSettings == null)
				throw new ArgumentNullException(nameof(channelSettings));

			this.objectId                  = assignObjectId();
			this.lowerLayer                = lowerLayer;
			this.dataFlowEntryNodesFactory = dataFlowEntryNodesFactory;
			this.endPointData              = channelSettings;
			this.log                       = log ?? DefaultLog.Instance;
			// Must run before createSelfReturnLock, which reads appDataReceiver; if the order were
			// swapped, the self lock would always be None and returns after the handshake would
			// throw.
			this.createDataFlows(lowerLayer);
			this.selfReturnLock            = this.createSelfReturnLock();
			this.lowerLayerReturnLock      = this.createLowerLayerReturnLock();
			this.disposed                  = false;
		}

		// ITlsServerChannel

		public virtual Task<Optional<TlsVersion>> GetNegotiatedProtocolVersionAsync(OperationToken token)
		{
			return this.status.GetNegotiatedProtocolVersionAsync(token);
		}
		
		public Task HandshakeAsync()
		{
			return this.status.HandshakeAsync();
		}

		// IReceiver

		public async Task<int> ReceiveToAsync(ReceiveBuffer buffer)
		{
			// Waiting here holds back application data until the identity task completes; if that
			// task faults, its exception is thrown from this await.
			await this.status.IdentityAsync.ConfigureAwait(false);
			return await appDataReceiver.ReceiveToAsync(buffer).ConfigureAwait(false);
		}

		public async Task<int> ReceiveToAsync(ReceiveBuffer buffer, TimeSpan timeout)
		{
			await this.status.IdentityAsync.ConfigureAwait(false);
			return await appDataReceiver.ReceiveToAsync(buffer, timeout).ConfigureAwait(false);
		}

		// IDualAsync

		public virtual Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			// While identity is pending, the call goes through the async wrapper. Once it is
			// complete, the task is checked with AsyncHelper.ThrowIfFaulted and the receiver's
			// task is returned directly.
			if (!this.status.IdentityAsync.IsCompleted)
				return receiveAfterIdentityAsync(data);
			AsyncHelper.ThrowIfFaulted(this.status.IdentityAsync);
			return appDataReceiver.ReceiveAsync(data);
		}

		public virtual Task<int> SendAsync(ArraySegment<byte> data)
		{
			// Same split as ReceiveAsync: the async path is used only while identity is pending.
			if (!this.status.IdentityAsync.IsCompleted)
				return sendAfterIdentityAsync(data);
			AsyncHelper.ThrowIfFaulted(this.status.IdentityAsync);
			return appDataSender.SendAsync(data);
		}

		public async virtual Task ShutdownAsync()
		{
			log.Write(LogLevel.Verbose, "TLS", "Tls13Channel - shutting down.");

			// Each shutdown step has its own try, so a failing sender shutdown still lets the
			// lower layer shut down; failures are only logged at Verbose level.
			try
			{
				await appDataSender.ShutdownAsync().ConfigureAwait(false);
			}
			catch (Exception fe)
			{
				log.Write(LogLevel.Verbose, "TLS", fe.ToString());
			}

			try
			{
				log.Write(LogLevel.Verbose, "TLS", "Tls13Channel - shutting down lower layer.");
				await lowerLayer.ShutdownAsync().ConfigureAwait(false);
			}
			catch (Exception fe)
			{
				log.Write(LogLevel.Verbose, "TLS", fe.ToString());
			}
		}

		// IDisposableAsync

		public virtual void Dispose()
		{
			// Blocks the calling thread until the whole asynchronous disposal has finished.
			AsyncHelper.WithoutContext(DisposeAsync()).Wait();
		}
		
		/// <summary> Asynchronously shuts down and disposes the TLS channel data flow and its lower layer. </summary>
		public async virtual Task DisposeAsync()
		{
			if (disposed)
				return;

			// ShutdownAsync catches its own errors, so this outer catch only logs what escapes;
			// the finally still marks the channel disposed.
			try
			{
				await ShutdownAsync().ConfigureAwait(false);

				try
				{
					log.Write(LogLevel.Verbose, "TLS", "Tls13Channel - Disposing tlsDataFlow.");
					await tlsDataFlow.DisposeAsync().ConfigureAwait(false);
				}
				catch (Exception fe)
				{
					log.Write(LogLevel.Verbose, "TLS", fe.ToString());
				}

				try
				{
					log.Write(LogLevel.Verbose, "TLS", "Tls13Channel - Disposing LowerLayer.");
					await lowerLayer.DisposeAsync().ConfigureAwait(false);
				}
				catch (Exception fe)
				{
					log.Write(LogLevel.Verbose, "TLS", fe.ToString());
				}
			}
			catch (Exception fe)
			{
				LogExtensions.WriteFormat(log, LogLevel.Verbose, "TLS", "Tls13Channel - Exception while disposing LowerLayer: {0}", fe);
			}
			finally
			{
				disposed = true;
			}
		}

		// IReturnMust

		async Task<int> IReturnMust.ReturnAsync()
		{
			// Delegates to whichever lock getReturnLock picks, based on handshake progress.
			return await getReturnLock().ReturnAsync().ConfigureAwait(false);
		}
				
		// ICommunicationChannel

		public string VariantName
		{
			get { return ThisClassName; }
		}
		
		public int ObjectId
		{
			get { return objectId; }
		}
		
		public IDualAsync LowerLayer
		{
			get { return lowerLayer; }
		}
		
		// IDuplexChannel
		
		public Task IdentityAsync
		{
			get	{ return this.status.IdentityAsync; }
		}
		
		public Task<ChannelConnectionInfo> ConnectionInfoAsync
		{
			get	{ return status.ConnectionInfoAsync(); }
		}
		
		Maybe<ISocket> IDuplexChannel.Socket
		{
			get
			{
				var ll = getLowerLayerDuplexChannel();
				// Yields None when the lower layer is not an IDuplexChannel, otherwise that
				// channel's Socket, with the nested Maybe flattened.
				return MaybeExtensions.Flatten(MaybeExtensions.Select(ll, channel => channel.Socket));
			}
		}
		
		Maybe<Socket> IDuplexChannel.UnsafeSocket 
		{ 
			get
			{
				var ll = getLowerLayerDuplexChannel();
				return MaybeExtensions.Flatten(MaybeExtensions.Select(ll, channel => channel.UnsafeSocket));
			}
		}

		// Helpers
		
		[Conditional("DEBUG")]
		protected void AssertNotDisposed()
		{
			// Because of Conditional("DEBUG"), calls to this method are compiled out of non-DEBUG
			// builds.
			if (this.disposed)
				ThrowHelper.ObjectDisposed(GetType());
		}

		static int assignObjectId()
		{
			return Interlocked.Increment(ref objectCounter);
		}
		
		void createDataFlows(IDualAsync lowerLayer)
		{
			this.tlsDataFlow     = dataFlowEntryNodesFactory.Create(lowerLayer, ObjectId, log, endPointData);
			this.appDataSender   = tlsDataFlow.Sender;
			this.appDataReceiver = tlsDataFlow.Receiver;
			this.status          = tlsDataFlow.Status;
		}

		Maybe<IDuplexChannel> getLowerLayerDuplexChannel()
		{
			var lowerLayerDuplexChannelOrNull = lowerLayer as IDuplexChannel;
			if (lowerLayerDuplexChannelOrNull != null)
				return Maybe.Some<IDuplexChannel>(lowerLayerDuplexChannelOrNull);
			return Maybe<IDuplexChannel>.None;
		}

		IReturnMust getReturnLock()
		{
			// Before identity completes, returns go to the lower layer's lock; after it completes,
			// they go to the application receiver's lock. Either choice throws Errors.NoValue if
			// that Maybe is None.
			if (!(this.IdentityAsync.IsCompleted))
				return lowerLayerReturnLock.GetValueOrThrow(Errors.NoValue);
			else
				return selfReturnLock.GetValueOrThrow(Errors.NoValue);
		}

		Maybe<IReturnMust> createLowerLayerReturnLock()
		{
			// None when the lower layer does not implement IReturnMust.
			var lowerLayerReturnOrNull = lowerLayer as IReturnMust;
			if (lowerLayerReturnOrNull != null)
				return Maybe.Some<IReturnMust>(lowerLayerReturnOrNull);
			else
				return Maybe<IReturnMust>.None;
		}

		Maybe<IReturnMust> createSelfReturnLock()
		{
			// Relies on createDataFlows having already set appDataReceiver.
			var appDataReturnOrNull = appDataReceiver as IReturnMust;
			if (appDataReturnOrNull != null)
				return Maybe.Some<IReturnMust>(appDataReturnOrNull);
			else
				return Maybe<IReturnMust>.None;
		}

		async Task<int> receiveAfterIdentityAsync(ArraySegment<byte> data)
		{
			// Slow path for ReceiveAsync, taken only while the identity task is still pending.
			await this.status.IdentityAsync.ConfigureAwait(false);
			return await appDataReceiver.ReceiveAsync(data).ConfigureAwait(false);
		}

		async Task<int> sendAfterIdentityAsync(ArraySegment<byte> data)
		{
			await this.status.IdentityAsync.ConfigureAwait(false);
			return await appDataSender.SendAsync(data).ConfigureAwait(false);
		}
	}
}
