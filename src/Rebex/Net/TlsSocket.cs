using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Security.Authentication;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
    /// <summary>
    /// Implements the Transport Layer Security (TLS) protocol, also known as Secure Sockets Layer (SSL) protocol.
    /// Provides methods for communication with TLS/SSL Server.
    /// </summary>
    internal class TlsSocket : ISocket, jalleza.IStreamSocket, ISocketExt, jalleza.wajqj, jalleza.jghxm, jalleza.wyrbw, IDisposable, jalleza.jkwqb, jalleza.sawxa, jalleza.orhjc
    {
        private const string NegotiateOnceMessage = "Negotiate method must be called only once.";
        private const string NoSystemSocketMessage = "Cannot convert ISocket/ProxySocket to the IChannel, because instance of the system .NET socket is not available.";
        private jalleza.oogeg legacyCore;
        private jalleza.vsjvl taskCore;
        private readonly jalleza.wajqj channel;
        private readonly ISocket innerSocket;
        private readonly bool preferTaskBasedCore;
        private bool disposed;
        private readonly jalleza.iugju lifetimeCounter;
        private readonly jalleza.iugju negotiateOnceCounter;
        private readonly jalleza.eimhb tls13EntryNodesFactory;
        private readonly jalleza.xxhwc logger;
        private jalleza.tyqmo core;
        private readonly int instanceId;
        private readonly string instanceName;
        private readonly jalleza.iugju asyncNegotiateCounter;
        private static int instanceCounter;
        private readonly jalleza.iugju receiveCounter;
        private readonly jalleza.iugju sendCounter;
        private object context;

        /// <summary>
        /// Initializes a new instance of the <see cref="TlsSocket"/> class,
        /// using a supplied underlying TCP socket.
        /// </summary>
        /// <param name="socket">An underlying TCP socket to use.</param>
        public TlsSocket(ISocket socket)
            : this(socket, jalleza.bcodt.osoqm, jalleza.ylfwm.fwyqn)
        {
            // nothing here
        }

        private readonly string preferredVersionName = TlsCipher.inczl(TlsProtocol.TLS13);

        internal TlsSocket(ISocket socket, bool preferTaskBasedCore, jalleza.eimhb tls13EntryNodesFactory)
        {
            // check
            jalleza.dzwip.mnefi(socket, "socket");
            jalleza.dzwip.mnefi(tls13EntryNodesFactory, "tls13EntryNodesFactory");

            // set core
            this.instanceId = Interlocked.Increment(ref instanceCounter);
            // The name is "TlsSocket(n)", where n comes from a process-wide counter that is
            // incremented atomically. ToString returns this name, and GetHashCode returns n.
            this.instanceName = jalleza.apdrl.esukn("{0}({1})", this.GetType().Name, this.instanceId);
            this.innerSocket = socket;
            this.preferTaskBasedCore = preferTaskBasedCore;
            this.tls13EntryNodesFactory = tls13EntryNodesFactory;
            this.disposed = false;

            // method counters
            this.lifetimeCounter = new jalleza.iugju();
            // The lifetime counter is taken at construction. Dispose releases it and then takes it
            // again around closing the engine, which the lazy channel factory checks.
            this.lifetimeCounter.duoss();

            this.negotiateOnceCounter = new jalleza.iugju();
            this.asyncNegotiateCounter = new jalleza.iugju();

            // initialize the transport layer
            this.channel = CreateChannel(socket, lifetimeCounter);

            // Only one engine is created up front. SelectCore can replace it with another engine
            // and dispose this one.
            if (preferTaskBasedCore)
            {
                // create new TLS core instance
                this.taskCore = new jalleza.vsjvl(socket) { kcclg = this };

                this.taskCore.xmzio(this.channel);

                this.core = this.taskCore;

                // logging helper
                this.logger = new jalleza.xxhwc(this.GetType(), this.instanceId, null);
            }
            else
            {
                // create new TLS core instance
                this.legacyCore = new jalleza.oogeg(socket) { lkhll = this };

                this.legacyCore.zmdsq(this.channel);

                this.core = this.legacyCore;

                // logging helper
                this.logger = new jalleza.xxhwc(this.GetType(), this.instanceId, null);

                // Only the legacy engine is given the async negotiation counter, which
                // BeginNegotiate raises briefly while it creates its task.
                legacyCore.fhzua(this.asyncNegotiateCounter);
            }

            // wire the logger
            this.core.xfdhk = this.logger;

            // method counters
            this.receiveCounter = new jalleza.iugju();
            this.sendCounter = new jalleza.iugju();
        }

        /// <summary>
        /// Get or set user defined context object for this socket.
        /// </summary>
        public object Context
        {
            get
            {
                return this.context;
            }

            set
            {
                this.context = value;
            }
        }

        /// <summary>
        /// Retrieves the state of the connection.
        /// </summary>
        /// <returns>A new instance of the <see cref="SocketState"/> object.</returns>
        public SocketState GetConnectionState()
        {
            ibpfd();

            try
            {
                return core.GetConnectionState();
            }
            catch (TaskCanceledException ex)
            {
                // TaskCanceledException from the engine is converted to TlsException, so callers
                // see one exception type for aborted operations.
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Determines the status of the socket.
        /// </summary>
        /// <param name="microSeconds">The time to wait for a response, in microseconds.</param>
        /// <param name="mode">A value that indicates whether to check the status for Read, Write, or Error.</param>
        /// <returns>
        /// <B>true</B> if the condition is satisfied; otherwise, <B>false</B>.
        /// </returns>
        public bool Poll(int microSeconds, SocketSelectMode mode)
        {
            ibpfd();

            try
            {
                return core.Poll(microSeconds, mode);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Sends data to the connected socket.
        /// </summary>
        /// <param name="buffer">Array of type <see cref="byte"/> containing the data to send.</param>
        /// <returns>
        /// A number of bytes sent to the TLS/SSL Server.
        /// </returns>
        /// <exception cref="ObjectDisposedException">
        /// Thrown when the socket is closed. Following the call to this method,
        /// the socket must be discarded and a new one created.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="buffer"/> parameter is a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        public int Send(byte[] buffer)
        {
            ibpfd();
            jalleza.dzwip.mnefi(buffer, "buffer");

            // Only one send may run at a time. The counter is taken here and is always released in
            // finally, whether the send succeeds or fails.
            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return core.odmco(buffer);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        /// <summary>
        /// Sends data to the connected socket.
        /// </summary>
        /// <param name="buffer">Array of type <see cref="byte"/> containing the data to send.</param>
        /// <param name="socketFlags">
        /// A bitwise combination of the <see cref="SocketFlags"/> values.
        /// </param>
        /// <returns>
        /// A number of bytes sent to the TLS/SSL Server.
        /// </returns>
        public int Send(byte[] buffer, SocketFlags socketFlags)
        {
            ibpfd();
            jalleza.dzwip.mnefi(buffer, "buffer");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return core.hnuix(buffer, socketFlags);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        /// <summary>
        /// Sends data to the connected socket.
        /// </summary>
        /// <param name="buffer">Array of type <see cref="byte"/> containing the data to send.</param>
        /// <param name="size">The number of bytes to send from start of the buffer.</param>
        /// <param name="socketFlags">
        /// A bitwise combination of the <see cref="SocketFlags"/> values.
        /// </param>
        /// <returns>
        /// A number of bytes sent to the TLS/SSL Server.
        /// </returns>
        public int Send(byte[] buffer, int size, SocketFlags socketFlags)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", 0, "offset", size, "size");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return core.vbfmd(buffer, size, socketFlags);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        /// <summary>
        /// Sends data to the connected TLS/SSL Server starting from certain point
        /// in the buffer.
        /// </summary>
        /// <param name="buffer">
        /// Array of <see cref="byte"/>, contains the data to send.
        /// </param>
        /// <param name="offset">
        /// Offset from the begining of the buffer.
        /// </param>
        /// <param name="size">
        /// Number of bytes to send from <paramref name="buffer"/>
        /// starting from <paramref name="offset"/>.
        /// </param>
        /// <returns>
        /// A number of bytes sent to the TLS/SSL Server.
        /// </returns>
        public int Send(byte[] buffer, int offset, int size)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", offset, "offset", size, "size");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return ((jalleza.nyrfd)core).Send(buffer, offset, size);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        /// <summary>
        /// Sends data from an array segment to the connected TLS/SSL Server.
        /// </summary>
        /// <param name="buffer">
        /// Contains the data to send.
        /// </param>
        /// <returns>
        /// A number of bytes sent to the TLS/SSL Server.
        /// </returns>
        public int Send(ArraySegment<byte> buffer)
        {
            ibpfd();
            jalleza.dzwip.prfyd(buffer, "buffer");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return core.tpzgm(buffer);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        /// <summary>
        /// Receives data from connected TLS/SSL server and stores it in the buffer.
        /// </summary>
        /// <param name="buffer">
        /// Array of <see cref="byte"/>, that contains the data received from the server.
        /// </param>
        /// <returns>
        /// A number of bytes received from the TLS/SSL Server.
        /// </returns>
        public int Receive(byte[] buffer)
        {
            ibpfd();
            jalleza.dzwip.mnefi(buffer, "buffer");

            // Only one receive may run at a time. Receives and sends use separate counters, so a
            // send can overlap a receive.
            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return core.dzqnj(buffer);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        /// <summary>
        /// Receives data from connected TLS/SSL server and stores it in the buffer.
        /// </summary>
        /// <param name="buffer">
        /// Array of <see cref="byte"/>, that contains the data received from the server.
        /// </param>
        /// <param name="socketFlags">
        /// A bitwise combination of the <see cref="SocketFlags"/> values.
        /// </param>
        /// <returns>
        /// A number of bytes received from the TLS/SSL Server.
        /// </returns>
        public int Receive(byte[] buffer, SocketFlags socketFlags)
        {
            ibpfd();
            jalleza.dzwip.mnefi(buffer, "buffer");

            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return core.duqtm(buffer, socketFlags);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        /// <summary>
        /// Receives data from connected TLS/SSL server and stores it in the buffer.
        /// </summary>
        /// <param name="buffer">
        /// Array of <see cref="byte"/>, that contains the data received from the server.
        /// </param>
        /// <param name="size">
        /// The maximum number of bytes to receive.
        /// </param>
        /// <param name="socketFlags">
        /// A bitwise combination of the <see cref="SocketFlags"/> values.
        /// </param>
        /// <returns>
        /// A number of bytes received from the TLS/SSL Server.
        /// </returns>
        public int Receive(byte[] buffer, int size, SocketFlags socketFlags)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", 0, "offset", size, "size");

            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return core.rofga(buffer, size, socketFlags);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        bool jalleza.IStreamSocket.cvqga(int p0)
        {
            ibpfd();

            try
            {
                return core.Poll(p0, SocketSelectMode.SelectRead);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Receives data from connected TLS/SSL server and stores it in the buffer.
        /// </summary>
        /// <param name="buffer">
        /// Array of <see cref="byte"/>, that contains the data received from the server.
        /// </param>
        /// <param name="offset">
        /// Offset from the begining of the buffer.
        /// </param>
        /// <param name="size">
        /// Maximum number of bytes to store in the <paramref name="buffer"/>,
        /// starting from <paramref name="offset"/>.
        /// </param>
        /// <returns>
        /// A number of bytes received from the TLS/SSL Server.
        /// </returns>
        public int Receive(byte[] buffer, int offset, int size)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", offset, "offset", size, "size");

            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return ((jalleza.nyrfd)core).Receive(buffer, offset, size);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        /// <summary>
        /// Receives the data from a connected TLS/SSL server and stores it in the array segment.
        /// </summary>
        /// <param name="buffer">
        /// Array segment that will contain the data received from the server.
        /// </param>
        /// <returns>
        /// A number of bytes received from the TLS/SSL Server.
        /// </returns>
        public int Receive(ArraySegment<byte> buffer)
        {
            ibpfd();
            jalleza.dzwip.prfyd(buffer, "buffer");

            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return core.ttavn(buffer);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        /// <summary>
        /// Negotiates TLS/SSL handshake with the server.
        /// </summary>
        /// <exception cref="ObjectDisposedException">
        /// Thrown when the socket is closed. Following the call to this method,
        /// the socket must be discarded and a new one created.
        /// </exception>
        /// <exception cref="TlsException">
        /// Thrown when the negotiation failed.
        /// </exception>
        public void Negotiate()
        {
            ibpfd();

            try
            {
                // The environment is checked before SelectCore, because SelectCore consumes the
                // one-time negotiation slot.
                bydjh(false);

                SelectCore();

                NegotiateCore();
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Re-negotiates the TLS/SSL handshake with the server.
        /// </summary>
        public void Renegotiate()
        {
            ibpfd();

            try
            {
                // The environment is checked again before a renegotiation.
                bydjh(true);

                // Any version-switch state left by an earlier handshake is cleared, so that the
                // renegotiation starts without it.
                core.wetqi.apjnn = null;

                core.qgfdo();
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Checks the operating environment before any handshake or renegotiation; an environment
        /// failure becomes a TlsException. The argument is not used in this class and is there for
        /// overrides.
        /// </summary>
        internal virtual void bydjh(bool p0)
        {
            try
            {
                jalleza.ailvv.dbxcq(ydqae());
            }
            catch (jalleza.gtocw ex)
            {
                throw new TlsException(ex.Message);
            }
        }

        internal virtual jalleza.ldrca ydqae()
        {
            return jalleza.urfjd.ymmts();
        }

        /// <summary>
        /// Unprotects the socket.
        /// </summary>
        public void Unprotect()
        {
            ibpfd();

            try
            {
                core.otshf();
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// This method establishes a connection to a specified network
        /// device.
        /// </summary>
        /// <param name="remoteEP">
        /// An EndPoint that represents a server's machine host name or IP address and port number.
        /// </param>
        public void Connect(EndPoint remoteEP)
        {
            ibpfd();

            try
            {
                tsxbh(remoteEP);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        internal virtual void tsxbh(EndPoint p0)
        {
            ibpfd();

            jalleza.dzwip.mnefi(p0, "remoteEP");

            ((jalleza.nyrfd)core).Connect(p0);
        }

        /// <summary>
        /// Establishes a connection to a specified server using its
        /// name and port number.
        /// </summary>
        /// <param name="serverName">The host name or IP address of the TLS/SSL Server.</param>
        /// <param name="serverPort">The port number of the TLS/SSL Server.</param>
        public void Connect(string serverName, int serverPort)
        {
            try
            {
                utyll(serverName, serverPort);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        internal virtual void utyll(string p0, int p1)
        {
            ibpfd();

            try
            {
                jalleza.dzwip.qvuvm(p0, "serverName");
                jalleza.dzwip.bdeno(p1, "serverPort");

                ((jalleza.nyrfd)core).Connect(p0, p1);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Sends data to connected TLS/SSL server.
        /// </summary>
        /// <param name="buffer">Contains the data to send.</param>
        /// <param name="offset">
        /// Offset from the begining of the buffer.
        /// </param>
        /// <param name="size">
        /// Number of bytes to send from <paramref name="buffer"/>
        /// starting from <paramref name="offset"/>.
        /// </param>
        /// <param name="socketFlags">Socket flags.</param>
        /// <returns>
        /// A number of bytes sent to the TLS/SSL Server.
        /// </returns>
        public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", offset, "offset", size, "size");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return ((jalleza.nyrfd)core).Send(buffer, offset, size, socketFlags);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        /// <summary>
        /// Receives data from connected TLS/SSL server and stores it in the buffer.
        /// </summary>
        /// <param name="buffer">
        /// Array of <see cref="byte"/>, that contains the data received from the server.
        /// </param>
        /// <param name="offset">
        /// Offset from the begining of the buffer.
        /// </param>
        /// <param name="size">
        /// Maximum number of bytes to store in the <paramref name="buffer"/>,
        /// starting from <paramref name="offset"/>.
        /// </param>
        /// <param name="socketFlags">Socket flags.</param>
        /// <returns>
        /// A number of bytes received from the TLS/SSL Server.
        /// </returns>
        public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", offset, "offset", size, "size");

            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return ((jalleza.nyrfd)core).Receive(buffer, offset, size, socketFlags);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        /// <summary>
        /// Used for internal purposes.
        /// </summary>
        /// <param name="arg">argument</param>
        /// <returns>object</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method is no longer supported and will be removed.")]
        public object GetObject(object arg)
        {
            ibpfd();
            return null;
        }

        /// <summary>
        /// Shuts down the socket connection.
        /// </summary>
        /// <param name="how">One of the <see cref="SocketShutdown"/> values
        /// that specifies whether receiving or sending will be disallowed
        /// when the connection is being terminated.
        /// </param>
        public void Shutdown(SocketShutdown how)
        {
            ibpfd();

            try
            {
                core.Shutdown(how);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Releases the resources held by this socket.
        /// </summary>
        public void Close()
        {
            // dispose (closes the socket)
            try
            {
                Dispose();
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Releases the resources held by this socket.
        /// </summary>
        public void Dispose()
        {
            try
            {
                umdan.olwlg(LogLevel.Debug, "TLS", "Closing TLS socket.");
                Dispose(true);
                // The flag is set only after Dispose(true) returns. Dispose(bool) swallows any
                // exception from closing, so in practice the socket always ends up marked as
                // disposed.
                disposed = true;
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources allocated by the TlsSocket and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !this.disposed)
            {
                try
                {
                    // The lifetime counter is released around closing the active engine and taken
                    // again afterwards. During the close it is not held, which lets the lazily
                    // built channel see the socket as closing. Errors raised while closing are
                    // logged at Info and are not rethrown.
                    this.lifetimeCounter.ybwzg();

                    // close the active TLS core
                    this.core.Close();
                    this.lifetimeCounter.duoss();

                    // close additional TLS core
                    if (legacyCore != null && core != legacyCore)
                    {
                        legacyCore.Close();
                    }

                    // close additional TLS core
                    if (taskCore != null && core != taskCore)
                    {
                        taskCore.Close();
                    }
                }
                catch (Exception ex)
                {
                    this.logger.olwlg(LogLevel.Info, "Info", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Asynchronously releases the resources held by this socket.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected virtual async Task DisposeAsync(bool disposing)
        {
            if (disposing && !this.disposed)
            {
                try
                {
                    this.lifetimeCounter.ybwzg();

                    // close the active TLS core
                    await this.core.DisposeAsync().ConfigureAwait(false);
                    this.lifetimeCounter.duoss();

                    // close additional TLS core
                    if (legacyCore != null && core != legacyCore)
                    {
                        await legacyCore.DisposeAsync().ConfigureAwait(false);
                    }

                    // close additional TLS core
                    if (taskCore != null && core != taskCore)
                    {
                        await taskCore.DisposeAsync().ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    this.logger.olwlg(LogLevel.Info, "Info", ex.ToString());
                }
            }
        }

        // throws an ObjectDisposedException if the Dispose() has been called
        internal void ibpfd()
        {
            // Every public member except Close, Dispose, the async disposal methods and
            // Connect(string, int) calls this check first. That Connect overload checks inside the
            // internal method it calls.
            if (this.disposed) throw new ObjectDisposedException(this.GetType().Name);
        }

        /// <summary>
        /// Gets the underlying system socket of this <b>TlsSocket</b> instance.
        /// </summary>
        public System.Net.Sockets.Socket Socket
        {
            get
            {
                ibpfd();
                return core.almtj;
            }
        }

        /// <summary>
        /// A TlsSocket passed as the control socket is replaced by its inner socket, so the inner
        /// layer never receives the encrypting wrapper. Sockets of other types are returned
        /// unchanged.
        /// </summary>
        private static ISocket UnwrapControlSocket(ISocket controlSocket)
        {
            if (controlSocket is TlsSocket tlsSocket)
            {
                controlSocket = tlsSocket.innerSocket;
                if (controlSocket == null)
                {
                    throw new InvalidOperationException("Control socket is not connected.");
                }
            }

            return controlSocket;
        }

        /// <summary>
        /// Listen and accept are supported only through the legacy engine over an inner socket that
        /// implements ISocketExt. Any other combination throws NotSupportedException.
        /// </summary>
        private ISocketExt GetInnerSocketExt()
        {
            if (this.innerSocket is ISocketExt socketExt && (this.core is jalleza.oogeg))
                return socketExt;

            throw new NotSupportedException(
                "This functionality is not supported by this socket type.");
        }

        /// <summary>
        /// Gets or sets the underlying socket's timeout value.
        /// </summary>
        public int Timeout
        {
            get
            {
                ibpfd();
                return core.Timeout;
            }
            set
            {
                ibpfd();
                core.Timeout = value;
            }
        }

        internal int xchtt
        {
            get
            {
                this.ibpfd();
                return this.core.azael;
            }
            set
            {
                this.ibpfd();
                this.core.azael = value;
            }
        }

        internal int gyzmr
        {
            get
            {
                this.ibpfd();
                return this.core.pvins;
            }
            set
            {
                this.ibpfd();
                this.core.pvins = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="EndPoint"/> of the remote endpoint.
        /// </summary>
        public EndPoint RemoteEndPoint
        {
            get
            {
                ibpfd();
                return core.RemoteEndPoint;
            }
        }

        /// <summary>
        /// Gets the <see cref="EndPoint"/> that the <see cref="TlsSocket"/> is using to commmunicate.
        /// </summary>
        public EndPoint LocalEndPoint
        {
            get
            {
                ibpfd();
                return core.LocalEndPoint;
            }
        }

        /// <summary>
        /// Obtains the information of the underlying socket.
        /// </summary>
        public SocketInformation Information
        {
            get
            {
                ibpfd();
                return core.Information;
            }
        }

        /// <summary>
        /// Obtains the connectivity status of the socket.
        /// </summary>
        public bool Connected
        {
            get
            {
                ibpfd();
                return core.Connected;
            }
        }

        /// <summary>
        /// Obtains the established TLS/SSL session.
        /// </summary>
        public TlsSession Session
        {
            get
            {
                ibpfd();
                return core.jxyzj;
            }
        }

        /// <summary>
        /// Returns the cipher.
        /// </summary>
        public TlsCipher Cipher
        {
            get
            {
                ibpfd();
                return core.jlqer;
            }
        }

        /// <summary>
        /// Gets negotiated application layer protocol.
        /// </summary>
        public string ApplicationProtocol
        {
            get
            {
                ibpfd();
                return core.ltvqj;
            }
        }

        /// <summary>
        /// Returns the server certificate.
        /// </summary>
        /// <seealso cref="ClientCertificate"/>
        public CertificateChain ServerCertificate
        {
            get
            {
                ibpfd();
                return core.uebrb;
            }
        }

        /// <summary>
        /// Returns the client certificate.
        /// </summary>
        /// <seealso cref="ServerCertificate"/>
        public CertificateChain ClientCertificate
        {
            get
            {
                ibpfd();
                return core.jpxtt;
            }
        }

        /// <summary>
        /// Returns <c>True</c> if the secure channel negotiated successfully.
        /// </summary>
        public bool IsSecure
        {
            get
            {
                ibpfd();
                return core.zkhnq;
            }
        }

        /// <summary>
        /// Returns TLS/SSL connection <see cref="TlsConnectionEnd"/> of the underlying socket (client or server).
        /// </summary>
        public TlsConnectionEnd Entity
        {
            get
            {
                ibpfd();
                return core.lbmug;
            }
        }

        /// <summary>
        /// Returns a <see cref="TlsCompressionMethod"/> of the negotiated session.
        /// </summary>
        public TlsCompressionMethod CompressionMethod
        {
            get
            {
                ibpfd();
                return core.qhoex;
            }
        }

        /// <summary>
        /// Gets or sets the parameters that will be used when the new session
        /// negotiation is started.
        /// </summary>
        public TlsParameters Parameters
        {
            get
            {
                ibpfd();
                return this.eltqm();
            }
            set
            {
                ibpfd();
                this.zohoj(value);
            }
        }

        internal virtual void zohoj(TlsParameters p0)
        {
            core.wetqi = p0;
        }

        internal virtual TlsParameters eltqm()
        {
            return core.wetqi;
        }

        /// <summary>
        /// Gets or sets the <see cref="ILogWriter"/> that receives log messages created by this instance.
        /// </summary>
        public ILogWriter LogWriter
        {
            set
            {
                ibpfd();
                logger.kgsoy = value;
            }
            get
            {
                ibpfd();
                return logger.kgsoy;
            }
        }

        /// <summary>
        /// An object which can create new instances of this class.
        /// </summary>
        public ISocketFactory Factory
        {
            get
            {
                ibpfd();
                return DefaultFactory;
            }
        }

        /// <summary>
        /// Settings are copied only when the engine actually changes, so replacing an engine with
        /// itself does not rewrite its own values.
        /// </summary>
        private void ReplaceCore(jalleza.tyqmo newCore)
        {
            if (newCore != this.core)
                this.CopySettings(newCore);

            core = newCore;
        }

        /// <summary>
        /// Copies the engine settings to a new engine. The timeout is always copied. The two other
        /// timing values are copied only when they differ from the timeout. For example, with a
        /// timeout of 60000 and a second value of 60000, the target keeps its own default for that
        /// value. Parameters, the logger and one more setting are shared by reference, not cloned.
        /// </summary>
        private void CopySettings(jalleza.nyrfd target)
        {
            var defaultTimeout = core.Timeout;

            target.Timeout = defaultTimeout;

            var keepAlive = core.azael;

            if (keepAlive != defaultTimeout)
                target.azael = keepAlive;

            var userTimeout = core.pvins;

            if (userTimeout != defaultTimeout)
            {
                target.pvins = userTimeout;
            }

            target.wetqi = core.wetqi;
            target.xfdhk = core.xfdhk;
            target.dyvgb = core.dyvgb;
        }

        private jalleza.ccesz CreateTls13Core()
        {
            return new jalleza.ccesz(
                new jalleza.jvgfl(this.channel, this.innerSocket, this, this.tls13EntryNodesFactory),
                this.logger);
        }

        /// <summary>
        /// TLS 1.3 is used only when it is enabled in the parameters and the extra flag is also
        /// set. Either condition alone keeps the older engines.
        /// </summary>
        internal virtual bool cbklm(TlsParameters p0)
        {
            return jalleza.ksimf.nigke(p0, TlsVersion.TLS13) && p0.suvdd;
        }

        internal bool kawbd => core is jalleza.wajqj;

        /// <summary>
        /// Initializes a new instance of the <see cref="TlsSocket"/> class.
        /// </summary>
        public TlsSocket()
            : this(new ProxySocket())
        {
            // nothing here
        }

        /// <summary>
        /// The address family is ignored; the parameterless constructor creates its own socket.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public TlsSocket(AddressFamily addressFamily)
            : this()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TlsSocket"/> class.
        /// </summary>
        /// <param name="socket">
        /// Unconnected created underlying socket object which is used to connect
        /// to the server, receive and send data.
        /// </param>
        /// <exception cref="ArgumentException">
        /// The socket provided is not a <see cref="SocketType.Stream"/> socket.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The socket provided is not a TCP socket.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The socket provided is in non-blocking mode.
        /// </exception>
        public TlsSocket(System.Net.Sockets.Socket socket)
            : this(new ProxySocket(socket))
        {
            // parameter check
            var type = socket.SocketType;
            // These checks run after the chained constructor has already wrapped the socket and
            // created an engine. A rejected socket therefore leaves an object that was already
            // built but is never returned.
            if (type != SocketType.Stream)
                throw new ArgumentException(
                    "Only stream sockets are supported.",
                    "socket");

            if (!socket.Blocking)
                throw new ArgumentException(
                    "Non-blocking sockets are not supported.",
                    "socket");

            if (socket.ProtocolType != ProtocolType.Tcp)
                throw new ArgumentException(
                    "Only TCP sockets are supported.",
                    "socket");
        }

        internal TlsSocket(
            System.Net.Sockets.Socket socket,
            bool preferTaskBasedCore)
            : this(
                new jalleza.yvpir(socket),
                preferTaskBasedCore,
                jalleza.ylfwm.fwyqn)
        {
            // nothing here
        }

        /// <summary>
        /// Returns the number of bytes that have been received from the network and are not read yet.
        /// </summary>
        public int Available
        {
            get
            {
                ibpfd();
                return core.Available;
            }
        }

        /// <summary>
        /// Obsolete. Use <see cref="TlsSocket.Session"/> property instead.
        /// </summary>
        [Obsolete(@"SessionID property has been deprecated and will be removed. Use the Session property instead.", true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string SessionID
        {
            get
            {
                ibpfd();
                return core.mzumc;
            }
        }

        internal jalleza.xxhwc umdan => logger;

        internal int fqvxp => instanceId;

        /// <summary>
        /// Returns the socket debug string.
        /// </summary>
        /// <returns>The socket debug string.</returns>
        public override string ToString()
        {
            return instanceName;
        }

        /// <summary>
        /// Returns the unique identifier for the instance.
        /// </summary>
        /// <returns>The unique identifier for the instance.</returns>
        public override int GetHashCode()
        {
            return instanceId;
        }

        /// <summary>
        /// Asynchronously releases the resources held by this socket.
        /// </summary>
        public async Task DisposeAsync()
        {
            // The flag is set only after the engines have been closed, so concurrent calls can
            // still pass the disposed check while the close is running.
            await DisposeAsync(true).ConfigureAwait(false);
            disposed = true;
        }

        /// <summary>
        /// Closes the underlying socket connection.
        /// </summary>
        /// <returns>
        /// A <see cref="Task"/> object completed when the socket has been closed.
        /// </returns>
        public async Task CloseAsync()
        {
            await DisposeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Begins an asynchronous request for a connection to a network device
        /// </summary>
        /// <param name="remoteEP">
        /// An EndPoint that represents the server's machine hostname or IP
        /// address and port number.
        /// </param>
        /// <param name="callback">
        /// An AsyncCallback delegate that references the method to invoke
        /// when the operation is complete.
        /// </param>
        /// <param name="state">
        /// A user-defined object containing information about the operation.
        /// </param>
        /// <returns>
        /// <see cref="IAsyncResult"/> instance which should be used to call
        /// the <see cref="EndConnect" /> method when the operation is complete.
        /// </returns>
        public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
        {
            return udctk(remoteEP, callback, state);
        }

        internal virtual IAsyncResult udctk(EndPoint p0, AsyncCallback p1, object p2)
        {
            ibpfd();

            jalleza.dzwip.mnefi(p0, "remoteEP");

            return ((jalleza.nyrfd)core).BeginConnect(p0, p1, p2);
        }

        /// <summary>
        /// Begins an asynchronous request for a connection to a network device
        /// </summary>
        /// <param name="serverName">Server host name or IP address.</param>
        /// <param name="serverPort">Port number.</param>
        /// <param name="callback">
        /// An AsyncCallback delegate that references the method to invoke
        /// when the operation is complete.
        /// </param>
        /// <param name="state">
        /// A user-defined object containing information about the operation.
        /// </param>
        /// <returns>
        /// <see cref="IAsyncResult"/> instance which should be used to call
        /// the <see cref="EndConnect" /> method when the operation is complete.
        /// </returns>
        public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
        {
            return olnzf(serverName, serverPort, callback, state);
        }

        internal virtual IAsyncResult olnzf(string p0, int p1, AsyncCallback p2, object p3)
        {
            ibpfd();

            jalleza.dzwip.qvuvm(p0, "serverName");
            jalleza.dzwip.bdeno(p1, "serverPort");
            return ((jalleza.nyrfd)core).BeginConnect(p0, p1, p2, p3);
        }

        /// <summary>
        /// Ends a pending asynchronous connection request.
        /// </summary>
        /// <param name="asyncResult">
        /// An <see cref="IAsyncResult"/> instance that references the appropriate
        /// asynchronous connect operation.
        /// </param>
        public void EndConnect(IAsyncResult asyncResult)
        {
            rzksa(asyncResult);
        }

        internal virtual void rzksa(IAsyncResult p0)
        {
            ibpfd();
            core.EndConnect(p0);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IAsyncResult BeginListen(ISocket controlSocket, AsyncCallback callback, object state)
        {
            ibpfd();
            bwhgv();

            ISocketExt socketExt = GetInnerSocketExt();
            controlSocket = UnwrapControlSocket(controlSocket);

            return socketExt.BeginListen(controlSocket, callback, state);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EndPoint EndListen(IAsyncResult asyncResult)
        {
            ibpfd();
            bwhgv();

            return GetInnerSocketExt().EndListen(asyncResult);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IAsyncResult BeginAccept(AsyncCallback callback, object state)
        {
            ibpfd();
            aeixu();

            return GetInnerSocketExt().BeginAccept(callback, state);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ISocket EndAccept(IAsyncResult asyncResult)
        {
            ibpfd();
            aeixu();

            // An accepted connection gets its own TlsSocket, built with the default engine choice,
            // not with this socket's preference.
            var tlsSocket = new TlsSocket(GetInnerSocketExt().EndAccept(asyncResult));
            return tlsSocket;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EndPoint Listen(ISocket controlSocket)
        {
            ibpfd();
            bwhgv();

            try
            {
                var socketExt = GetInnerSocketExt();
                controlSocket = UnwrapControlSocket(controlSocket);
                return socketExt.Listen(controlSocket);
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ISocket Accept()
        {
            ibpfd();
            aeixu();

            try
            {
                var tlsSocket = new TlsSocket(GetInnerSocketExt().Accept());
                return tlsSocket;
            }
            catch (TaskCanceledException ex)
            {
                throw TlsException.kygfb(ex);
            }
        }

        internal virtual void bwhgv()
        {
            // nothing here
        }

        internal virtual void aeixu()
        {
            // nothing here
        }

        /// <summary>
        /// The send slot is taken here and released in EndSend, or at once if the send cannot start. Without a matching EndSend,
        /// every later send fails with "in progress".
        /// </summary>
        public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", offset, "offset", size, "size");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return core.BeginSend(buffer, offset, size, socketFlags, callback, state);
            }
            catch
            {
                sendCounter.ybwzg();
                throw;
            }
        }

        /// <summary>
        /// The slot is released even when EndSend throws or the socket has been disposed, so that a
        /// failed async send does not lock out later sends.
        /// </summary>
        public int EndSend(IAsyncResult asyncResult)
        {
            try
            {
                ibpfd();
                return core.EndSend(asyncResult);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        /// <summary>
        /// Once the receive has started, the receive slot stays held until EndReceive runs, which allows at most one outstanding
        /// receive.
        /// </summary>
        public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            ibpfd();
            jalleza.dzwip.iqerw(buffer, "buffer", offset, "offset", size, "size");

            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return core.BeginReceive(buffer, offset, size, socketFlags, callback, state);
            }
            catch
            {
                receiveCounter.ybwzg();
                throw;
            }
        }

        public int EndReceive(IAsyncResult asyncResult)
        {
            ibpfd();

            try
            {
                return core.EndReceive(asyncResult);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        /// <summary>
        /// Starts the async handshake under a callback-based contract. The counter is raised only
        /// while the task is being created and is then restored to whatever state it had before, so
        /// the legacy engine, which was given this counter, can see that an async negotiation is
        /// starting.
        /// </summary>
        public IAsyncResult BeginNegotiate(AsyncCallback callback, object state)
        {
            ibpfd();

            var recorded = asyncNegotiateCounter.izeap;

            Task task;

            try
            {
                asyncNegotiateCounter.duoss();
                task = NegotiateInternalAsync();
            }
            finally
            {
                // return to the previous state
                if (recorded)
                {
                    asyncNegotiateCounter.duoss();
                }
                else
                {
                    asyncNegotiateCounter.ybwzg();
                }
            }

            // The returned IAsyncResult wraps the task, and EndNegotiate rethrows the task's
            // result through the same helper.
            return jalleza.wbfic.gaork(callback, state, task);
        }

        public void EndNegotiate(IAsyncResult asyncResult)
        {
            ibpfd();

            jalleza.wbfic.tdeuj(asyncResult);
        }

        public async Task NegotiateAsync()
        {
            await NegotiateInternalAsync().ConfigureAwait(false);
        }

        public async Task ShutdownAsync()
        {
            ibpfd();
            await core.ShutdownAsync().ConfigureAwait(false);
        }

        public async Task<int> ReceiveAsync(ArraySegment<byte> buffer)
        {
            ibpfd();
            jalleza.dzwip.prfyd(buffer, "buffer");

            if (!receiveCounter.duoss())
                throw new InvalidOperationException("Another Receive operation is in progress.");

            try
            {
                return await core.ReceiveAsync(buffer).ConfigureAwait(false);
            }
            finally
            {
                receiveCounter.ybwzg();
            }
        }

        public async Task<int> SendAsync(ArraySegment<byte> buffer)
        {
            ibpfd();
            jalleza.dzwip.prfyd(buffer, "buffer");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                return await core.SendAsync(buffer).ConfigureAwait(false);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        internal async Task bxpiq()
        {
            ibpfd();

            // This is a server-side operation. It uses the send slot because it writes to the
            // connection.
            if (Entity != TlsConnectionEnd.Server)
                throw new InvalidOperationException("This operation requires server-side TLS 1.3 socket.");

            if (!sendCounter.duoss())
                throw new InvalidOperationException("Another Send operation is in progress.");

            try
            {
                await core.dwqfo().ConfigureAwait(false);
            }
            finally
            {
                sendCounter.ybwzg();
            }
        }

        ChannelBinding jalleza.orhjc.cxfkz(jalleza.fyjwg p0)
        {
            this.ibpfd();
            return this.core.cxfkz(p0);
        }

        bool jalleza.orhjc.savdd(jalleza.fyjwg p0)
        {
            this.ibpfd();
            return this.core.savdd(p0);
        }

        /// <summary>
        /// Returns a specified type of inherent <see cref="ChannelBinding"/> if available.
        /// </summary>
        /// <param name="bindingType">
        /// <see cref="ChannelBindingType"/> enumeration specifying type of the requested channel binding.
        /// </param>
        public ChannelBinding GetChannelBinding(ChannelBindingType bindingType)
        {
            ibpfd();
            return core.GetChannelBinding(bindingType);
        }

        /// <summary>
        /// Determines whether a specified type of inherent <see cref="ChannelBinding"/> is available.
        /// </summary>
        /// <param name="bindingType">
        /// <see cref="ChannelBindingType"/> enumeration specifying type of the requested channel binding.
        /// </param>
        /// <returns>
        /// <c>True</c> if the requested inherent <see cref="ChannelBinding"/> type is available, else <c>False</c>.
        /// </returns>
        public bool HasChannelBinding(ChannelBindingType bindingType)
        {
            ibpfd();
            return core.HasChannelBinding(bindingType);
        }

        private async Task NegotiateInternalAsync()
        {
            ibpfd();
            bydjh(false);
            SelectCore();
            await NegotiateTls13Async().ConfigureAwait(false);
        }

        /// <summary>
        /// This is the async counterpart of NegotiateCore and follows the same order: finish the
        /// previous handshake, then retry on the switched engine.
        /// </summary>
        private async Task NegotiateTls13Async()
        {
            try
            {
                jalleza.skwur<TlsVersion> result = await core.ndycg().ConfigureAwait(false);

                // negotiation finished
                if (result.vyrhx)
                    return;

                // is tls protocol switched?
                jalleza.jthjv versionState = result.hplii.xbnnj.iwipu() as jalleza.jthjv;
                if (SwitchProtocol(versionState))
                {
                    if (!versionState.ihala.IsCompleted)
                        await jalleza.gydql.raksl(() => versionState.ihala).ConfigureAwait(false);

                    await NegotiateTls13Async().ConfigureAwait(false);
                }
            }
            catch (Rebex.Net.Tls13.Tls13Exception ex)
            {
                this.logger.olwlg(LogLevel.Error, "TLS", ex.ToString());
                var description = ex.Tls13Alert.mrduh<string>(
                    alert => jalleza.sfwow.tmvjv(alert.dcsla),
                    () => ex.Message);
                throw new TlsException(
                    description, ex);
            }
        }

        /// <summary>
        /// The transport channel is built lazily and shared by every engine. If the lifetime
        /// counter shows that the socket is already being closed, the factory closes the inner
        /// socket and returns a fixed channel value instead of building one. It prefers a channel
        /// already exposed by the socket, then modern capabilities, and finally a legacy wrapper.
        /// </summary>
        private jalleza.wajqj CreateChannel(ISocket socket, jalleza.iugju counter)
        {
            return jalleza.fxfof.txzja(
                new jalleza.blprc(() =>
                {
                    if (counter.rpkbp)
                    {
                        // A close of the inner socket can race with lazy creation of the channel;
                        // in that case the socket is closed here and no real channel is built.
                        jalleza.gydql.tipms(socket.Close);
                        return jalleza.eiuak.osvfw;
                    }

                    // use the socket's own channel
                    if (socket is jalleza.wajqj existingChannel)
                    {
                        this.logger.olwlg(
                            LogLevel.Debug, "Info", "Using modern channel transport layer.");
                        return existingChannel;
                    }

                    // get capabilities
                    var capabilities = jalleza.elrzu.tclti(socket);

                    // modern capabilities
                    if (capabilities.rruve)
                    {
                        // In this state modern capabilities cannot be used, so the inner socket is
                        // closed before throwing. The caller is therefore left with no usable
                        // socket.
                        if (capabilities.hlmxo.wvusl)
                        {
                            jalleza.gydql.tipms(socket.Close);
                            throw new InvalidOperationException(NoSystemSocketMessage);
                        }

                        this.logger.olwlg(
                            LogLevel.Debug, "Info", "Using modern transport layer.");
                        return new jalleza.tecsr(
                            capabilities.hlmxo.iwipu());
                    }

                    // legacy capabilities
                    this.logger.olwlg(
                        LogLevel.Debug, "Info", "Using legacy transport layer.");

                    return new jalleza.rlkhc(socket);
                }, jalleza.cveam.bhyib), counter);
        }

        /// <summary>
        /// Picks the protocol engine for the first negotiation and may run only once per socket; a
        /// second call throws because the counter is already taken. With TLS 1.3 enabled in the
        /// parameters, a new TLS 1.3 engine replaces the current one. Otherwise the task-based
        /// engine is used if it was preferred at construction, and the legacy engine if not.
        /// Whichever engine is not kept is disposed and its field cleared, so only the engines
        /// still referenced are closed on Dispose.
        /// </summary>
        private jalleza.tyqmo SelectCore()
        {
            if (!this.negotiateOnceCounter.duoss())
            {
                throw new InvalidOperationException(NegotiateOnceMessage);
            }

            // parameters
            var parameters = this.core.wetqi;

            // tls 1.3?
            if (cbklm(parameters))
            {
                // The settings of the current engine are copied into the new TLS 1.3 engine by
                // ReplaceCore before the legacy engine is disposed, so timeouts and parameters set
                // before Negotiate are kept.
                logger.olwlg(LogLevel.Debug, "TLS", "Using TLS 1.3 core.");

                // new core
                var tls13Core = CreateTls13Core();

                // switch to the new core
                ReplaceCore(tls13Core);

                // clean the unused
                if (this.legacyCore != null)
                {
                    this.legacyCore.Dispose();
                    this.legacyCore = null;
                }

                // The TLS 1.3 path still needs a task-based engine, because SwitchProtocol falls
                // back to it when the peer selects an older version.
                if (this.taskCore == null)
                    this.CreateTaskCore();
            }

            // tls 1.2?
            else if (this.preferTaskBasedCore)
            {
                logger.olwlg(LogLevel.Debug, "TLS", "Using TLS 1.2 core.");

                if (this.taskCore == null)
                {
                    this.CreateTaskCore();
                }

                ReplaceCore(this.taskCore);

                if (legacyCore != null)
                {
                    legacyCore.Dispose();
                    legacyCore = null;
                }
            }

            // classic core
            else
            {
                this.logger.olwlg(
                    LogLevel.Debug, "TLS", "Using classic TLS core.");

                if (legacyCore == null)
                {
                    this.CreateLegacyCore();
                }

                ReplaceCore(legacyCore);

                if (taskCore != null)
                {
                    this.taskCore.Dispose();
                    this.taskCore = null;
                }
            }

            return core;
        }

        /// <summary>
        /// Runs the blocking handshake. When the engine reports a version switch, it waits for the
        /// previous handshake task to finish and then recurses on the new engine. Each switch adds
        /// one level of recursion, and the recursion stops once a negotiation reports that it has
        /// finished.
        /// </summary>
        private void NegotiateCore()
        {
            try
            {
                jalleza.skwur<TlsVersion> result = this.core.rqstc();

                // negotiation finished
                if (result.vyrhx)
                    return;

                // is tls protocol switched?
                jalleza.jthjv versionState = result.hplii.xbnnj.iwipu() as jalleza.jthjv;
                if (this.SwitchProtocol(versionState))
                {
                    // wait for the previous negotiation to complete
                    if (!versionState.ihala.IsCompleted)
                        jalleza.gydql.raksl(() => versionState.ihala).Wait();

                    NegotiateCore();
                }
            }
            catch (Rebex.Net.Tls13.Tls13Exception ex)
            {
                // TLS 1.3 failures are rethrown as TlsException. When an alert is present, its
                // description becomes the message; otherwise the original message is used.
                this.logger.olwlg(LogLevel.Error, "TLS", ex.ToString());
                var description = ex.Tls13Alert.mrduh<string>(
                    alert => jalleza.sfwow.tmvjv(alert.dcsla),
                    () => ex.Message);
                throw new TlsException(
                    description, ex);
            }
        }

        /// <returns>
        /// <b>true</b> if the protocol was switched.
        /// </returns>
        private bool SwitchProtocol(jalleza.jthjv versionState)
        {
            // get the selected version
            var selectedVersion = versionState.kubez;

            var previousCore = this.core;

            // The direction of the error message depends on this flag: a server-side state means
            // the server asked for a version the client has not enabled, and otherwise the client
            // asked for one the server has not enabled.
            var serverSide = versionState.ivtmc == jalleza.aktmr.nlzsv;
            if (!jalleza.sfwow.occmj(selectedVersion) || !jalleza.ksimf.nigke(core.wetqi, jalleza.ycpdv.zseeo(selectedVersion)))
            {
                jalleza.zjooi.lbyte(this.logger, LogLevel.Error, "TLS", versionState.ToString);

                throw new TlsException(
                    jalleza.hzzjg.Fatal,
                    jalleza.xsgpt.ProtocolVersion,
                    jalleza.apdrl.kmceu(
                        serverSide
                            ? "Server is trying to use {0} protocol that is not enabled at the client."
                            : "Client is trying to use a version of TLS/SSL protocol that is not enabled at the server.",
                        jalleza.sfwow.ulcqe(selectedVersion)),
                    versionState);
            }

            // This assumes taskCore is not null here. SelectCore creates it on both the TLS 1.3
            // and the preferred-task paths. ReplaceCore copies the settings from the engine being
            // replaced, which is why previousCore is captured before this call.
            this.ReplaceCore(this.taskCore);

            // The old engine is disposed without awaiting it, so the switch does not block on
            // closing that engine.
            jalleza.xawvf.njudt(jalleza.xawvf.gbpdv(previousCore.DisposeAsync()));

            var versionName = TlsCipher.inczl(jalleza.ycpdv.jvuil(versionState.kubez));
            jalleza.zjooi.qfxwy(
                this.logger,
                LogLevel.Info,
                "TLS",
                "Preferred TLS version: {0}, {1} is asking for {2}.",
                new object[] { this.preferredVersionName, serverSide ? "server" : "client", versionName });

            // The retried handshake reads this state from the parameters. Renegotiate clears the
            // same field so that a renegotiation does not reuse it.
            core.wetqi.apjnn = new jalleza.sayxx(
                versionState.veazr, versionState.zppgb);
            return true;
        }

        private void CreateTaskCore()
        {
            this.taskCore = new jalleza.vsjvl(innerSocket) { kcclg = this };

            this.taskCore.xmzio(this.channel);

            CopySettings(this.taskCore);
        }

        private void CreateLegacyCore()
        {
            this.legacyCore = new jalleza.oogeg(innerSocket) { lkhll = this };

            this.legacyCore.zmdsq(this.channel);
            this.legacyCore.fhzua(this.asyncNegotiateCounter);

            CopySettings(this.legacyCore);
        }

        /// <summary>
        /// The null check reports the parameter name "socket". Omitting the second argument gives
        /// the legacy engine.
        /// </summary>
        internal static TlsSocket nfcqf(ISocket p0, bool p1 = false)
        {
            if (p0 == null)
                throw new ArgumentNullException("socket");

            var s = new TlsSocket(p0, p1, jalleza.ylfwm.fwyqn);

            return s;
        }

        private static readonly ISocketFactory DefaultFactory = new TlsSocketFactory();

        private class TlsSocketFactory : ISocketFactory
        {
            public ISocket CreateSocket()
            {
                return new TlsSocket();
            }
        }
    }
}
