using System;
using System.Net;
using Rebex.Internal;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Contains event information for the event raised before the <see cref="ServerSession"/> is initialized.
    /// </summary>
    public class ConnectingEventArgs : EventArgs
    {
        private readonly EndPoint server_endpoint;
        private readonly EndPoint client_endpoint;
        private bool accept;
        /// <summary>
        /// Set only by a handler; it starts as null.
        /// </summary>
        private object context;

        /// <summary>
        /// Gets a <see cref="System.Net.IPAddress"/> representing the IP address of the communicating client.
        /// </summary>
        public IPAddress ClientAddress
        {
            get { return IPEndPointExtensions.GetAddress(client_endpoint); }
        }

        /// <summary>
        /// Gets a <see cref="System.Net.EndPoint"/> object representing the IP address and port of the client.
        /// </summary>
        public EndPoint ClientEndPoint
        {
            get { return client_endpoint; }
        }

        /// <summary>
        /// Gets a <see cref="System.Net.IPAddress"/> representing the IP address of the communicating server.
        /// </summary>
        public IPAddress ServerAddress
        {
            get { return IPEndPointExtensions.GetAddress(server_endpoint); }
        }

        /// <summary>
        /// Gets a <see cref="System.Net.EndPoint"/> object representing the IP address and port of the server.
        /// </summary>
        public EndPoint ServerEndPoint
        {
            get { return server_endpoint; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to accept (true, default) or reject the incoming connection.
        /// </summary>
        public bool Accept
        {
            get { return accept; }
            set { accept = value; }
        }

        /// <summary>
        /// Gets or sets an authentication context.
        /// </summary>
        public object Context
        {
            get { return context; }
            set { context = value; }
        }

        internal ConnectingEventArgs(EndPoint clientEndPoint, EndPoint serverEndPoint)
        {
            client_endpoint = clientEndPoint;
            server_endpoint = serverEndPoint;
            // Connections are accepted unless a handler sets Accept to false.
            accept = true;
        }
    }
}
