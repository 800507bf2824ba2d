using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Rebex.Net
{
    /// <summary>
    /// TCP listener of one end point: accepts connections and hands each socket to its host.
    /// </summary>
    internal sealed class ServerSocket : IDisposable
    {
        private readonly object syncRoot = new object();
        private readonly EndPoint endPoint;
        private readonly object callerContext;
        private readonly IConnectionHost host;

        private Socket listener;
        private EndPoint boundEndPoint;
        private bool disposed;

        private int backlogSize = 16;
        private bool autoAccept = true;
        private int? receiveBufferSize;
        private int? sendBufferSize;

        /// <summary>
        /// Creates a listener for the end point. The caller context is the object the owner gets
        /// back from <see cref="CallerContext"/>; when null, the host is.
        /// </summary>
        public ServerSocket(EndPoint endPoint, object callerContext, IConnectionHost host)
        {
            if (endPoint == null)
                throw new ArgumentNullException("endPoint");
            if (host == null)
                throw new ArgumentNullException("host");

            this.endPoint = endPoint;
            this.callerContext = callerContext;
            this.host = host;
        }

        public object CallerContext
        {
            get { return this.callerContext ?? this.host; }
        }

        /// <summary>
        /// Gets the end point listened at: once started, the one actually bound (port 0 gets a
        /// free port).
        /// </summary>
        public EndPoint EndPoint
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.boundEndPoint ?? this.endPoint;
                }
            }
        }

        public bool IsListening
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.listener != null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the queue of pending connections.
        /// </summary>
        public int BacklogSize
        {
            get { return this.backlogSize; }
            set { this.backlogSize = value; }
        }

        /// <summary>
        /// Gets or sets whether connections are accepted as soon as the socket listens.
        /// </summary>
        public bool AutoAccept
        {
            get { return this.autoAccept; }
            set { this.autoAccept = value; }
        }

        /// <summary>
        /// Gets or sets the receive buffer size of accepted sockets; null keeps the system's.
        /// </summary>
        public int? ReceiveBufferSize
        {
            get { return this.receiveBufferSize; }
            set { this.receiveBufferSize = value; }
        }

        /// <summary>
        /// Gets or sets the send buffer size of accepted sockets; null keeps the system's.
        /// </summary>
        public int? SendBufferSize
        {
            get { return this.sendBufferSize; }
            set { this.sendBufferSize = value; }
        }

        /// <summary>
        /// Binds the end point and starts listening.
        /// </summary>
        public void Start()
        {
            Socket socket;
            lock (this.syncRoot)
            {
                if (this.disposed)
                    throw new ObjectDisposedException("ServerSocket");
                if (this.listener != null)
                    throw new InvalidOperationException("The socket is already listening.");

                socket = new Socket(this.endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    socket.Bind(this.endPoint);
                    socket.Listen(this.backlogSize);
                }
                catch
                {
                    socket.Close();
                    throw;
                }

                this.listener = socket;
                this.boundEndPoint = socket.LocalEndPoint;
            }

            if (this.autoAccept)
                this.AcceptLoopAsync(socket);
        }

        /// <summary>
        /// Stops listening; connections already handed over stay open.
        /// </summary>
        public void Stop()
        {
            Socket socket;
            lock (this.syncRoot)
            {
                socket = this.listener;
                this.listener = null;
            }

            if (socket != null)
                socket.Close();
        }

        public void Dispose()
        {
            lock (this.syncRoot)
            {
                this.disposed = true;
            }
            this.Stop();
        }

        private bool IsCurrent(Socket socket)
        {
            lock (this.syncRoot)
            {
                return this.listener == socket;
            }
        }

        private async void AcceptLoopAsync(Socket socket)
        {
            while (true)
            {
                Socket client;
                try
                {
                    client = await socket.AcceptAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // A stopped listener ends the loop; other errors are reported and the loop
                    // goes on.
                    if (!this.IsCurrent(socket))
                        return;
                    this.host.Log(LogLevel.Error, "Error while accepting a connection.", ex);
                    continue;
                }

                _ = Task.Run(() => this.HandOver(client));
            }
        }

        private void HandOver(Socket client)
        {
            try
            {
                if (this.receiveBufferSize.HasValue)
                    client.ReceiveBufferSize = this.receiveBufferSize.Value;
                if (this.sendBufferSize.HasValue)
                    client.SendBufferSize = this.sendBufferSize.Value;

                this.host.Accept(client);
            }
            catch (Exception ex)
            {
                this.host.Log(LogLevel.Error, "Error while processing an accepted connection.", ex);
                client.Close();
            }
        }
    }
}
