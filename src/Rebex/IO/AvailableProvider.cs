/*
 * Works out how many bytes can be read from a connection without blocking by picking an
 * availability source for a channel, socket or given provider. The From* factories choose the
 * inner provider, put it in both slots of a new DefaultAvailableProvider, and pass the result
 * through the static Decorator hook. GetAvailableAsync then asks the primary provider, falling
 * back to the secondary one and then to the shared zero provider when a slot is null. The nested
 * SocketExtAvailableProvider and NetSocketAvailableProvider read a socket's Available count
 * synchronously and return it as a completed task.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;

namespace Rebex.IO
{
    internal class DefaultAvailableProvider : IAvailableProvider
    {
        /// <summary>
        /// Consulted first by GetAvailableAsync; secondaryProvider is used only when this one is
        /// null.
        /// </summary>
        private IAvailableProvider primaryProvider;
        private IAvailableProvider secondaryProvider;
        private string providerNameFormat = "DefaultAvailableProvider: Primary provider- {0} : Secondary provider: {1}";

        /// <summary>
        /// Both slots start as the shared zero provider, so GetAvailableAsync answers through
        /// ZeroDataAvailableProvider until a setter replaces them.
        /// </summary>
        public DefaultAvailableProvider()
        {
            primaryProvider = ZeroDataAvailableProvider.Instance;
            secondaryProvider = ZeroDataAvailableProvider.Instance;
        }

        public DefaultAvailableProvider(IAvailableProvider initialProvider)
        {
            if (initialProvider == null) {
                throw new ArgumentNullException("initialProvider");
            }
            // Both slots get the same provider, so the secondary fallback matters only after
            // PrimaryProvider is set to null.
            primaryProvider = secondaryProvider = initialProvider;
        }

        /// <summary>
        /// Hook applied to every instance built by the From* factories; assigning null restores the
        /// identity function, so the getter never returns null.
        /// </summary>
        public static Func<DefaultAvailableProvider, DefaultAvailableProvider> Decorator
        {
            get
            {
                return decorator;
            }
            set
            {
                decorator = value ?? (provider => provider);
            }
        }

        public virtual IAvailableProvider PrimaryProvider
        {
            get
            {
                return primaryProvider;
            }
            set
            {
                primaryProvider = value;
            }
        }

        public virtual IAvailableProvider SecondaryProvider
        {
            get
            {
                return secondaryProvider;
            }
            set
            {
                secondaryProvider = value;
            }
        }

        public virtual Task<int> GetAvailableAsync()
        {
            // The setters accept null, so the order is primary, then secondary, then the zero
            // provider; for example, with PrimaryProvider set to null and a socket-backed
            // secondary, the count comes from the socket.
            IAvailableProvider provider = PrimaryProvider ?? SecondaryProvider ?? ZeroDataAvailableProvider.Instance;
            return provider.GetAvailableAsync();
        }

        public string ProviderName
        {
            get
            {
                return StringHelper.Format(providerNameFormat, PrimaryProvider, SecondaryProvider);
            }
        }

        /// <summary>
        /// A null channel throws before Decorator runs.
        /// </summary>
        public static DefaultAvailableProvider FromChannel(INetChannel channel)
        {
            if (channel == null) {
                throw new ArgumentNullException("channel");
            }
            IAvailableProvider provider = GetChannelProvider(channel);
            return Decorator(new DefaultAvailableProvider(provider));
        }

        public static DefaultAvailableProvider FromSocket(ISocket socket)
        {
            if (socket == null) {
                throw new ArgumentNullException("socket");
            }
            // ISocketExt is tested before SocketChannel, so an object implementing both is read
            // through ISocketExt.Available.
            ISocketExt socketExt = socket as ISocketExt;
            if (socketExt != null) {
                return Decorator(new DefaultAvailableProvider(SocketExtAvailableProvider.FromISocketExt(socketExt)));
            }
            SocketChannel socketChannel = socket as SocketChannel;
            if (socketChannel != null) {
                IAvailableProvider provider = GetSocketChannelProvider(socketChannel);
                return Decorator(new DefaultAvailableProvider(provider));
            }
            // Any other socket type reports through the zero provider rather than failing.
            return Decorator(new DefaultAvailableProvider(ZeroDataAvailableProvider.Instance));
        }

        /// <summary>
        /// A null provider is rejected by the constructor with ArgumentNullException.
        /// </summary>
        public static DefaultAvailableProvider FromProvider(IAvailableProvider provider)
        {
            return Decorator(new DefaultAvailableProvider(provider));
        }

        private static IAvailableProvider GetChannelProvider(INetChannel channel)
        {
            // A channel that itself implements IAvailableProvider is used directly, ahead of any
            // socket it wraps.
            IAvailableProvider provider = channel as IAvailableProvider;
            if (provider != null) {
                return provider;
            }
            SocketChannel socketChannel = channel as SocketChannel;
            if (socketChannel != null) {
                return GetSocketChannelProvider(socketChannel);
            }
            return ZeroDataAvailableProvider.Instance;
        }

        private static IAvailableProvider GetSocketChannelProvider(SocketChannel socketChannel)
        {
            // The channel's Socket is tried as an ISocketExt first, then the underlying NetSocket
            // is consulted through OrElse, and the zero provider is the last resort.
            Option<ISocketExt> socketExt = OptionExtensions.Map<ISocket, ISocketExt>(socketChannel.Socket, socket => socket as ISocketExt);
            Option<IAvailableProvider> provider = OptionExtensions.Map<ISocketExt, IAvailableProvider>(socketExt, SocketExtAvailableProvider.FromISocketExt);
            provider = provider.OrElse(() => OptionExtensions.Map<Socket, IAvailableProvider>(socketChannel.NetSocket, NetSocketAvailableProvider.FromNetSocket));
            return provider.ValueOr(() => ZeroDataAvailableProvider.Instance);
        }

        /// <summary>
        /// Identity by default, so until Decorator is set the factories return the instance they
        /// built.
        /// </summary>
        private static Func<DefaultAvailableProvider, DefaultAvailableProvider> decorator = provider => provider;

        private class SocketExtAvailableProvider : IAvailableProvider
        {
            private const string AvailableProviderName = "SocketExtAvailableProvider";
            private readonly ISocketExt socketExt;

            public SocketExtAvailableProvider(ISocketExt socketExt)
            {
                if (socketExt == null) {
                    throw new ArgumentNullException("socketExt");
                }
                this.socketExt = socketExt;
            }

            public Task<int> GetAvailableAsync()
            {
                // ISocketExt.Available is read at call time and returned as an already-completed
                // task.
                return TaskHelper.FromResult(socketExt.Available);
            }

            public String ProviderName
            {
                get
                {
                    return AvailableProviderName;
                }
            }

            public static IAvailableProvider FromISocketExt(ISocketExt p0)
            {
                return new SocketExtAvailableProvider(p0);
            }
        }

        private class NetSocketAvailableProvider : IAvailableProvider
        {
            private const string AvailableProviderName = "NetSocketAvailableProvider";
            private readonly Socket _socket;

            public NetSocketAvailableProvider(Socket _socket)
            {
                if (_socket == null) {
                    throw new ArgumentNullException("_socket");
                }
                this._socket = _socket;
            }

            public Task<int> GetAvailableAsync()
            {
                // Socket.Available gives the bytes received and not yet read; it is read
                // synchronously and wrapped in a completed task.
                return TaskHelper.FromResult(_socket.Available);
            }

            public string ProviderName
            {
                get
                {
                    return AvailableProviderName;
                }
            }

            public static IAvailableProvider FromNetSocket(Socket p0)
            {
                return new NetSocketAvailableProvider(p0);
            }
        }
    }

    /// <summary>
    /// Stateless fallback used wherever no real source is found; one shared instance serves every
    /// caller.
    /// </summary>
    internal class ZeroDataAvailableProvider : IAvailableProvider
    {
        private const string AvailableProviderName = "ZeroDataAvailableProvider";
        private static readonly ZeroDataAvailableProvider instance = new ZeroDataAvailableProvider();

        public static ZeroDataAvailableProvider Instance
        {
            get
            {
                return instance;
            }
        }

        public Task<int> GetAvailableAsync()
        {
            return TaskExtension.ZeroResult;
        }

        public string ProviderName
        {
            get
            {
                return AvailableProviderName;
            }
        }
    }
}
