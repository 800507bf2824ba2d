/*
 * Serves the connection layer of an SSH server session and runs the server half of a
 * Diffie-Hellman key exchange. cimkg dispatches global requests and channel messages. A
 * tcpip-forward request opens a local listener, and each socket it accepts waits in
 * pendingChannels until the client confirms or refuses a forwarded-tcpip channel; session and
 * direct-tcpip opens are answered at once. ycayd holds either an authentication provider or a list
 * of extra method names. ggnun, built on wsrtt, answers the client's key exchange packets,
 * optionally picking a group size first, and derives the shared secret and the exchange hash that
 * the host key signs.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Resources;
using System.Linq;
using Rebex;
using Rebex.Net;
using Rebex.Net.Protocols;
using Rebex.Net.Protocols.Ssh;
using Rebex.Net.Protocols.Ssh.Packets;
using Rebex.Security;
using Rebex.Security.Authentication;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// Handles incoming connection-layer packets for one session. The two dictionaries are shared
    /// between the packet thread and listener accept callbacks, so every read or write of them
    /// happens under a lock on the dictionary itself.
    /// </summary>
    internal class cimkg : SshConnectionService
    {
        /// <summary>
        /// Set by lyzln and used for every log call and outgoing packet, so packets must not be
        /// handled before lyzln has run.
        /// </summary>
        private SshSession connection;

        /// <summary>
        /// Keyed by the address string exactly as the client sent it and the port actually bound,
        /// so a cancel request must repeat that same string to match.
        /// </summary>
        private readonly Dictionary<Tuple<string, int>, ServerSocket> reverseListeners;

        /// <summary>
        /// Keyed by the local channel number placed in a forwarded-tcpip open; each value holds
        /// that open packet, the accepted socket and the accept token from oeapr.
        /// </summary>
        private readonly Dictionary<int, Tuple<ChannelOpenPacket, Socket, int>> pendingChannels;

        public cimkg(umcaf provider)
            : base(provider)
        {
            reverseListeners = new Dictionary<Tuple<string, int>, ServerSocket>();
            pendingChannels = new Dictionary<int, Tuple<ChannelOpenPacket, Socket, int>>();
        }

        /// <summary>
        /// The base runs first, then the session is kept for logging and for sending packets from
        /// this service.
        /// </summary>
        protected internal override void lyzln(SshSession session)
        {
            base.lyzln(session);
            connection = session;
        }

        /// <summary>
        /// Tears down forwarding state: both dictionaries are copied and cleared under their locks,
        /// and the sockets are closed outside the locks, so a slow close never blocks other threads
        /// that use the maps.
        /// </summary>
        protected internal override void ywrnu()
        {
            ServerSocket[] listeners;
            lock (reverseListeners)
            {
                listeners = reverseListeners.Values.ToArray();
                reverseListeners.Clear();
            }
            Tuple<ChannelOpenPacket, Socket, int>[] pending;
            lock (pendingChannels)
            {
                pending = pendingChannels.Values.ToArray();
                pendingChannels.Clear();
            }
            // Each listener is disposed in its own try block, so one failing close is logged and
            // the rest are still closed.
            for (int i = 0; i < listeners.Length; i++)
            {
                ServerSocket listener = listeners[i];
                try
                {
                    ((IDisposable)listener).Dispose();
                }
                catch (Exception ex)
                {
                    connection.sggmq(LogLevel.Error, "Error while closing reverse tunnel listener: {0}", ex);
                }
            }
            // Only sockets still waiting for the client's answer are closed here; confirmed ones
            // already belong to their tunnels.
            for (int i = 0; i < pending.Length; i++)
            {
                Socket socket = pending[i].Item2;
                if (socket != null)
                {
                    try
                    {
                        socket.Close();
                    }
                    catch (Exception ex)
                    {
                        connection.sggmq(LogLevel.Error, "Error while closing reverse tunnel socket: {0}", ex);
                    }
                }
            }
            // The base teardown runs last, after all forwarding resources are released.
            base.ywrnu();
        }

        /// <summary>
        /// The switch works on the message number minus 80. For example, a global request (80)
        /// becomes case 0, a channel open (90) becomes case 10, and its confirmation (91) becomes
        /// case 11.
        /// </summary>
        protected internal override void fivnu(fpsfw messageType, SshBuffer packet, int sequenceNumber)
        {
            switch ((int)messageType - 80)
            {
                // Only the two forwarding request names are handled. Any other name, a refused
                // start or a failed cancel falls through to a failure reply, which is sent only
                // when the client asked for one.
                case 0:
                    {
                        GlobalRequestPacket request = new GlobalRequestPacket(packet);
                        if (request.plerb == "tcpip-forward")
                        {
                            SshBuffer data = request.anzor();
                            string address = data.dmwvr();
                            int port = data.obqvw();
                            // On success the listener method has already sent any reply, so the
                            // break skips the failure reply below.
                            if (StartReverseListener(address, port, request.eoekc))
                            {
                                connection.sggmq(LogLevel.Info, "Started reverse tunnel listener at {0}:{1}", address, port);
                                break;
                            }
                            connection.sggmq(LogLevel.Debug, "Rejected attempt to start reverse tunnel listener at {0}:{1}", address, port);
                        }
                        else if (request.plerb == "cancel-tcpip-forward")
                        {
                            SshBuffer data = request.anzor();
                            string address = data.dmwvr();
                            int port = data.obqvw();
                            if (StopReverseListener(address, port, request.eoekc))
                            {
                                connection.sggmq(LogLevel.Info, "Stopped reverse tunnel listener at {0}:{1}", address, port);
                                break;
                            }
                        }
                        if (request.eoekc)
                        {
                            RequestFailurePacket message = new RequestFailurePacket();
                            connection.mamst(message, null);
                        }
                        break;
                    }
                // The recipient channel in the confirmation is the local number this service put
                // in its forwarded-tcpip open. A number that has no pending entry ends the session
                // with an error.
                case 11:
                    {
                        ChannelOpenConfirmationPacket confirmation = new ChannelOpenConfirmationPacket(packet);
                        int channelId = confirmation.kkoya;
                        Tuple<ChannelOpenPacket, Socket, int> pending;
                        lock (pendingChannels)
                        {
                            if (pendingChannels.TryGetValue(channelId, out pending))
                            {
                                pendingChannels.Remove(channelId);
                            }
                        }
                        if (pending == null)
                        {
                            throw new SshException(true, jwrva.yypzu, "Unexpected SSH_MSG_CHANNEL_OPEN_CONFIRMATION packet received.");
                        }
                        OnReverseChannelConfirmed(pending.Item1, confirmation, pending.Item2, pending.Item3);
                        break;
                    }
                case 12:
                    {
                        ChannelOpenFailurePacket failure = new ChannelOpenFailurePacket(packet);
                        int channelId = failure.choqs;
                        Tuple<ChannelOpenPacket, Socket, int> pending;
                        lock (pendingChannels)
                        {
                            if (pendingChannels.TryGetValue(channelId, out pending))
                            {
                                pendingChannels.Remove(channelId);
                            }
                        }
                        if (pending == null)
                        {
                            throw new SshException(true, jwrva.yypzu, "Unexpected SSH_MSG_CHANNEL_OPEN_FAILURE packet received.");
                        }
                        // The refused connection is logged and closed, as nothing else owns it.
                        connection.sggmq(LogLevel.Debug, "Incoming tunnel request from {0} to {1} rejected by the client: {2}", pending.Item2.RemoteEndPoint, pending.Item2.LocalEndPoint, failure.mfomm());
                        pending.Item2.Close();
                        break;
                    }
                // The server never sends global requests, so a success or failure reply to one is
                // a protocol error.
                case 1:
                    throw new SshException(true, jwrva.yypzu, "Unexpected SSH_MSG_REQUEST_SUCCESS packet received.");
                case 2:
                    throw new SshException(true, jwrva.yypzu, "Unexpected SSH_MSG_REQUEST_FAILURE packet received.");
                // Messages 93 to 100 all begin with the recipient channel number, which is read
                // first and used to find the channel that handles the rest of the packet.
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                    {
                        int channelId;
                        try
                        {
                            // A truncated packet is rethrown as an SshException with the parse
                            // error as its inner exception.
                            channelId = packet.obqvw();
                        }
                        catch (Exception inner)
                        {
                            throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", inner);
                        }
                        // The channel handles the packet before zzwig is called for the
                        // fpsfw.vptwk type, so cqldr can still find the channel during that call.
                        cqldr(channelId).msams(messageType, packet, sequenceNumber);
                        if (messageType == fpsfw.vptwk)
                        {
                            zzwig(channelId);
                        }
                        break;
                    }
                // Only session and direct-tcpip opens are accepted; any other channel type is
                // refused with the unknown-channel-type reason.
                case 10:
                    {
                        ChannelOpenPacket openRequest = new ChannelOpenPacket(packet);
                        string channelType = openRequest.cheqo;
                        if (channelType == "session")
                        {
                            AcceptChannel(openRequest);
                        }
                        else if (channelType == "direct-tcpip")
                        {
                            OpenDirectTunnel(openRequest);
                        }
                        else
                        {
                            RejectChannel(openRequest, SSH_OPEN_RESULT.SSH_OPEN_UNKNOWN_CHANNEL_TYPE, "Unsupported channel type.");
                        }
                        break;
                    }
                // Any other message number is answered with an unimplemented packet that carries
                // its sequence number.
                default:
                    {
                        connection.mamst(new UnimplementedPacket(sequenceNumber), null);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns false when csazm refuses, when the key is already present, when the address is
        /// not an IP literal or when binding fails. The caller then sends the failure reply. On
        /// success the reply carries the bound port.
        /// </summary>
        private bool StartReverseListener(string address, int port, bool wantReply)
        {
            if (!csazm(address, port))
            {
                return false;
            }
            Tuple<string, int> key = CreateListenerKey(address, port);
            lock (reverseListeners)
            {
                // This first check avoids building a listener for a duplicate. It is repeated
                // under the second lock, because another thread may add the same key in between.
                if (reverseListeners.ContainsKey(key))
                {
                    return false;
                }
            }
            // The handler keeps the client's own address string, so forwarded-tcpip opens report
            // what the client asked for, not the translated address.
            ReverseListenerHandler handler = new ReverseListenerHandler(this, address, port);
            // An empty address binds all IPv4 interfaces and "localhost" binds the IPv4 loopback.
            // Any other host name fails the IPAddress.TryParse below and the request is refused.
            if (address == "")
            {
                address = "0.0.0.0";
            }
            else if (address == "localhost")
            {
                address = "127.0.0.1";
            }
            IPAddress ipAddress;
            if (!IPAddress.TryParse(address, out ipAddress))
            {
                return false;
            }
            ServerSocket listener = new ServerSocket(new IPEndPoint(ipAddress, port), null, handler);
            lock (reverseListeners)
            {
                if (reverseListeners.ContainsKey(key))
                {
                    ((IDisposable)listener).Dispose();
                    return false;
                }
                // The listener is started and registered inside one lock, so ywrnu either sees it
                // and closes it or it was never added.
                // A port that cannot be bound, such as one in use, refuses this request only.
                try
                {
                    listener.Start();
                }
                catch (SocketException)
                {
                    ((IDisposable)listener).Dispose();
                    return false;
                }
                // For port 0 the system chose the port: the reply and a later cancel carry that one.
                port = ((IPEndPoint)listener.EndPoint).Port;
                // key.Item1 still holds the untranslated address, so for example "localhost" with
                // port 0 bound as 51000 is stored as ("localhost", 51000).
                key = CreateListenerKey(key.Item1, port);
                reverseListeners.Add(key, listener);
            }
            // The success reply is sent only after the listener is registered, so a cancel that
            // follows it at once finds the entry.
            if (wantReply)
            {
                RequestSuccessPacket message = new RequestSuccessPacket(port);
                connection.mamst(message, null);
            }
            return true;
        }

        /// <summary>
        /// Returns false when no listener matches the exact address string and port. The entry is
        /// removed under the lock and disposed outside it, then a success reply is sent if one was
        /// requested.
        /// </summary>
        private bool StopReverseListener(string address, int port, bool wantReply)
        {
            Tuple<string, int> key = CreateListenerKey(address, port);
            ServerSocket listener;
            lock (reverseListeners)
            {
                reverseListeners.TryGetValue(key, out listener);
                if (listener == null)
                {
                    return false;
                }
                reverseListeners.Remove(key);
            }
            ((IDisposable)listener).Dispose();
            if (wantReply)
            {
                RequestSuccessPacket message = new RequestSuccessPacket();
                connection.mamst(message, null);
            }
            return true;
        }

        /// <summary>
        /// Called from a listener's accept callback. oeapr decides whether the connection is
        /// allowed and yields a token that is later passed to uixgn. A refused socket is closed
        /// here.
        /// </summary>
        private void OnReverseConnection(Socket socket, string address, int port)
        {
            if (!oeapr(socket, out var acceptToken))
            {
                connection.sggmq(LogLevel.Debug, "Rejected incoming connection from {0} to {1}:{2}.", socket.RemoteEndPoint, address, port);
                socket.Close();
                return;
            }
            connection.sggmq(LogLevel.Debug, "Accepted incoming connection from {0} to {1}:{2}.", socket.RemoteEndPoint, address, port);
            // A fresh local channel number is taken for the open. If building, storing or sending
            // the open throws, registered stays false and the finally block passes that number to
            // zzwig.
            int channelId = jxpfr();
            bool registered = false;
            try
            {
                // The originator is the socket's remote IP endpoint. When the remote endpoint is
                // not an IPEndPoint, IPAddress.None with port 0 is sent instead.
                ChannelOpenPacket openRequest = new ChannelOpenPacket("forwarded-tcpip", channelId, connection.boozc ? 1u : 0u, address, port, (socket.RemoteEndPoint is IPEndPoint) ? ((IPEndPoint)socket.RemoteEndPoint) : new IPEndPoint(IPAddress.None, 0));
                lock (pendingChannels)
                {
                    // The socket and accept token stay here until the client confirms or refuses
                    // the channel; after that, case 11 or 12 takes ownership. They are stored before
                    // the open goes out, as the client's answer may come back at once.
                    pendingChannels.Add(channelId, new Tuple<ChannelOpenPacket, Socket, int>(openRequest, socket, acceptToken));
                }
                connection.mamst(openRequest, null);
                registered = true;
            }
            finally
            {
                if (!registered)
                {
                    zzwig(channelId);
                }
            }
        }

        /// <summary>
        /// Runs on the packet thread once the client confirms. When uixgn returns null, nothing is
        /// registered and the method returns at once.
        /// </summary>
        private void OnReverseChannelConfirmed(ChannelOpenPacket openRequest, ChannelOpenConfirmationPacket confirmation, Socket socket, int acceptToken)
        {
            ISubsystem tunnel = uixgn(socket, acceptToken);
            if (tunnel == null)
            {
                return;
            }
            connection.sggmq(LogLevel.Debug, "Incoming tunnel request from {0} to {1} accepted by the client.", socket.RemoteEndPoint, socket.LocalEndPoint);
            // The channel is registered under the local number from the open (gynuh), which is the
            // number the client addresses in later channel messages.
            SshChannel channel = new SshChannel(connection, this, openRequest, confirmation, true);
            yrkzj(openRequest.gynuh, channel);
            // The tunnel is started with the channel before the channel is linked back to the
            // tunnel.
            tunnel.pyugy(channel, null);
            channel.cxxin(tunnel);
        }

        private static Tuple<string, int> CreateListenerKey(string address, int port)
        {
            return new Tuple<string, int>(address, port);
        }

        /// <summary>
        /// Two failures are reported differently: zsexj returning false gives the
        /// administratively-prohibited reason at once, while the callback receiving a null tunnel
        /// later gives the connect-failed reason.
        /// </summary>
        private void OpenDirectTunnel(ChannelOpenPacket openRequest)
        {
            Action<ISubsystem> onConnected = tunnel =>
            {
                if (tunnel == null)
                {
                    RejectChannel(openRequest, SSH_OPEN_RESULT.SSH_OPEN_CONNECT_FAILED, "Unable to start tunnel.");
                    return;
                }
                // The channel is confirmed only once the target connection exists, so the client
                // never holds an open channel without a tunnel behind it.
                SshChannel channel = AcceptChannel(openRequest);
                tunnel.pyugy(channel, null);
                channel.cxxin(tunnel);
            };
            if (!zsexj(openRequest.bdjyn, openRequest.tfsxi, onConnected))
            {
                RejectChannel(openRequest, SSH_OPEN_RESULT.SSH_OPEN_ADMINISTRATIVELY_PROHIBITED, "Unable to start tunnel.");
            }
        }

        /// <summary>
        /// Confirms a client-opened channel. The confirmation pairs the client's channel number
        /// (gynuh) with a new local one. The channel is registered before the confirmation is sent,
        /// so data the client sends right after it can be routed.
        /// </summary>
        private SshChannel AcceptChannel(ChannelOpenPacket openRequest)
        {
            int channelId = jxpfr();
            bool registered = false;
            try
            {
                ChannelOpenConfirmationPacket confirmation = new ChannelOpenConfirmationPacket(openRequest.gynuh, channelId, connection.boozc ? 1u : 0u);
                SshChannel channel = new SshChannel(connection, this, openRequest, confirmation, false);
                yrkzj(channelId, channel);
                connection.mamst(confirmation, null);
                registered = true;
                return channel;
            }
            finally
            {
                // If anything in the try block throws, the local number is passed to zzwig, as it
                // is in OnReverseConnection.
                if (!registered)
                {
                    zzwig(channelId);
                }
            }
        }

        /// <summary>
        /// The failure packet is addressed by the client's channel number, because the request
        /// never got a local number.
        /// </summary>
        private void RejectChannel(ChannelOpenPacket openRequest, SSH_OPEN_RESULT reason, string description)
        {
            ChannelOpenFailurePacket message = new ChannelOpenFailurePacket(openRequest.gynuh, reason, description);
            connection.mamst(message, null);
        }

        /// <summary>
        /// Connects one ServerSocket to the service. It carries the address and port the client
        /// asked for, so each accepted socket can be reported in its forwarded-tcpip open.
        /// </summary>
        private class ReverseListenerHandler : IConnectionHost
        {
            private readonly cimkg service;

            private readonly string address;

            private readonly int port;

            public ReverseListenerHandler(cimkg service, string address, int port)
            {
                this.service = service;
                this.address = address;
                this.port = port;
            }

            /// <summary>
            /// Listener log messages are dropped; the service logs the events itself through the
            /// session.
            /// </summary>
            void IConnectionHost.Log(LogLevel level, string message, Exception error)
            {
            }

            void IConnectionHost.Accept(Socket socket)
            {
                // A forward asked for port 0 reports the port the system chose.
                service.OnReverseConnection(socket, address, port != 0 ? port : ((IPEndPoint)socket.LocalEndPoint).Port);
            }
        }
    }

    /// <summary>
    /// Holds one of two setups, chosen by its constructor: a non-null provider, or a non-empty
    /// array of extra method names. ecnhz is true only for the second, and the setters are private,
    /// so the choice is fixed once constructed.
    /// </summary>
    internal class ycayd
    {

        private umcaf authenticationProvider;

        private bool usesAdditionalMethods;

        private string[] additionalMethods;

        public umcaf spdol
        {
            get
            {
                return authenticationProvider;
            }
            private set
            {
                authenticationProvider = value;
            }
        }

        public bool ecnhz
        {
            get
            {
                return usesAdditionalMethods;
            }
            private set
            {
                usesAdditionalMethods = value;
            }
        }

        public string[] tbhsk
        {
            get
            {
                return additionalMethods;
            }
            private set
            {
                additionalMethods = value;
            }
        }

        /// <summary>
        /// A null provider throws ArgumentNullException; tbhsk stays null and ecnhz stays false.
        /// </summary>
        public ycayd(umcaf provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            spdol = provider;
        }

        /// <summary>
        /// A null array throws ArgumentNullException and an empty one throws ArgumentException. The
        /// array is stored by reference, not copied.
        /// </summary>
        public ycayd(string[] additionalAuthenticationMethods)
        {
            if (additionalAuthenticationMethods == null)
            {
                throw new ArgumentNullException("additionalAuthenticationMethods");
            }
            if (additionalAuthenticationMethods.Length == 0)
            {
                throw new ArgumentException("No additional authentication method specified.");
            }
            tbhsk = additionalAuthenticationMethods;
            ecnhz = true;
        }
    }

    /// <summary>
    /// Base for one side of a key exchange. jaeyh stores the hash algorithm and the four byte
    /// arrays that subclasses later put into the exchange hash, so it must be called before any
    /// packet reaches nqawx.
    /// </summary>
    internal abstract class wsrtt
    {
        protected HashingAlgorithm qrvys;

        protected byte[] rhzee;

        protected byte[] tcaob;

        protected byte[] sgaah;

        protected byte[] fklyv;

        /// <summary>
        /// The shared secret produced by the exchange.
        /// </summary>
        public abstract byte[] nosvu { get; }

        /// <summary>
        /// The exchange hash computed over the transcript.
        /// </summary>
        public abstract byte[] lsjdu { get; }

        public abstract bool nqawx(fpsfw messageType, SshBuffer packet);

        public virtual void jaeyh(HashingAlgorithm hashAlgorithm, byte[] clientVersion, byte[] serverVersion, byte[] clientKexInit, byte[] serverKexInit)
        {
            qrvys = hashAlgorithm;
            rhzee = clientVersion;
            tcaob = serverVersion;
            sgaah = clientKexInit;
            fklyv = serverKexInit;
        }
    }

    /// <summary>
    /// Server side of Diffie-Hellman with either a fixed group or a group size the client
    /// negotiates. Packets must come in order: a group request first when negotiating, then the
    /// client's init packet, which is answered with the reply.
    /// </summary>
    internal class ggnun : wsrtt
    {
        private readonly bool groupExchange;

        private readonly SshAlgorithmCatalog algorithms;

        protected readonly SshServerSession imkfs;

        protected readonly SshHostKey ougys;

        /// <summary>
        /// Only ever goes from 0 to 1, after the group packet is sent; with a fixed group it stays
        /// 0 and is not consulted.
        /// </summary>
        private int state;

        private DiffieHellmanParameters groupParameters;

        private byte[] sharedSecret;
        private byte[] exchangeHash;

        private KexDhGexRequestPacket groupRequest;

        public override byte[] nosvu
        {
            get
            {
                return sharedSecret;
            }
        }

        public override byte[] lsjdu
        {
            get
            {
                return exchangeHash;
            }
        }

        /// <summary>
        /// Chains to the other constructor, which sets groupExchange to true, then sets it back to
        /// false and loads the fixed group parameters.
        /// </summary>
        public ggnun(SshServerSession session, SshAlgorithmCatalog algorithmProvider, SshHostKey serverKey, int group)
            : this(session, algorithmProvider, serverKey)
        {
            groupExchange = false;
            groupParameters = AsymmetricKeyAlgorithm.bcvbw(group);
        }

        public ggnun(SshServerSession session, SshAlgorithmCatalog algorithmProvider, SshHostKey serverKey)
        {
            groupExchange = true;
            imkfs = session;
            algorithms = algorithmProvider;
            ougys = serverKey;
        }

        /// <summary>
        /// Returns true after sending the group parameters, when another client packet is still
        /// expected, and false after sending the final reply.
        /// </summary>
        public override bool nqawx(fpsfw messageType, SshBuffer packet)
        {
            if (state == 0 && groupExchange)
            {
                fpsfw replyType;
                // Two request types are answered with one group message type and the third with
                // another; any other packet ends the session.
                switch (messageType)
                {
                    case fpsfw.uubbr:
                    case fpsfw.aztez:
                        replyType = fpsfw.cawjw;
                        break;
                    case fpsfw.jbqrh:
                        replyType = fpsfw.hwtcr;
                        break;
                    default:
                        throw new SshException(true, jwrva.yypzu, "Unexpected packet received.");
                }
                groupRequest = new KexDhGexRequestPacket(packet, messageType);
                // Takes in-range sizes in catalog order and stops at the first one at or above the
                // preferred size. Example: sizes 1024, 2048, 4096 with minimum 1024, preferred
                // 2048 and maximum 8192 select 1024, then 2048, and stop. With maximum 2048 and
                // preferred 3000, the loop ends with 2048.
                int[] sizes = algorithms.mcesp();
                int preferred = groupRequest.hzaxv;
                int selected = 0;
                for (int i = 0; i < sizes.Length; i++)
                {
                    int size = sizes[i];
                    if (groupRequest.gghca <= size && size <= groupRequest.fkmqh)
                    {
                        selected = size;
                        if (selected >= preferred)
                        {
                            break;
                        }
                    }
                }
                // No size in range, or no parameters for the chosen size, ends the session.
                if (selected == 0 || !algorithms.gplha(selected, out groupParameters))
                {
                    throw new SshException(true, jwrva.yypzu, "Requested key size is not supported.");
                }
                KexDhGexGroupPacket groupMessage = new KexDhGexGroupPacket(groupParameters.P, groupParameters.G, replyType);
                imkfs.mamst(groupMessage, null);
                state++;
                return true;
            }

            ClientExchangePacket init;
            if (groupExchange)
            {
                if (messageType != fpsfw.yapen)
                {
                    throw new SshException(true, jwrva.yypzu, "Unexpected packet received.");
                }
                init = new KexDhGexInitPacket(packet);
            }
            else
            {
                if (messageType != fpsfw.uubbr)
                {
                    throw new SshException(true, jwrva.yypzu, "Unexpected packet received.");
                }
                init = new KexDhInitPacket(packet);
            }
            byte[] clientValue;
            byte[] serverValue;
            // This must come before qvilk, because the hash includes the shared secret that qoysp
            // sets.
            qoysp(init, out clientValue, out serverValue);
            byte[] hostKey = ougys.pvxnv();
            qvilk(hostKey, clientValue, serverValue);
            // The host key signs the exchange hash just computed, so the signature covers the
            // whole transcript.
            byte[] signature = ougys.eponx(lsjdu);
            ServerExchangePacket message;
            if (groupExchange)
            {
                message = new KexDhGexReplyPacket(hostKey, serverValue, signature);
            }
            else
            {
                message = new KexDhReplyPacket(hostKey, serverValue, signature);
            }
            imkfs.mamst(message, null);
            return false;
        }

        /// <summary>
        /// Imports the group parameters, derives the shared secret from the client's public value
        /// and reads the server's public value. The shared secret is kept in a field for nosvu and
        /// qvilk, and the algorithm object is disposed afterwards.
        /// </summary>
        protected void qoysp(ClientExchangePacket request, out byte[] clientValue, out byte[] serverValue)
        {
            using (AsymmetricKeyAlgorithm algorithm = new AsymmetricKeyAlgorithm())
            {
                algorithm.ImportKey(groupParameters);
                clientValue = request.xmcei;
                sharedSecret = algorithm.sobpd(clientValue);
                serverValue = algorithm.ckacs();
            }
        }

        /// <summary>
        /// Hashes fields in a fixed order that client and server must share: versions, both
        /// key-exchange-init payloads, host key, the group-exchange fields if any, then client
        /// value, server value and shared secret. Any change in order or content gives a hash that
        /// the client's check rejects.
        /// </summary>
        protected void qvilk(byte[] hostKey, byte[] clientValue, byte[] serverValue)
        {
            SshBuffer data = new SshBuffer();
            data.wevyj(rhzee);
            data.wevyj(tcaob);
            data.wevyj(sgaah);
            data.wevyj(fklyv);
            data.wevyj(hostKey);
            if (groupExchange)
            {
                // When nfloh is set, only the preferred size is hashed; otherwise minimum,
                // preferred and maximum are hashed in that order.
                if (!groupRequest.nfloh)
                {
                    data.ywunq(groupRequest.gghca);
                }
                data.ywunq(groupRequest.hzaxv);
                if (!groupRequest.nfloh)
                {
                    data.ywunq(groupRequest.fkmqh);
                }
                data.fcjtc(groupParameters.P);
                data.fcjtc(groupParameters.G);
            }
            data.fcjtc(clientValue);
            data.fcjtc(serverValue);
            data.fcjtc(sharedSecret);

            // The stored hash is what lsjdu returns and what the host key signs.
            exchangeHash = qrvys.ComputeHash(data.bzhuz());
        }
    }
}
