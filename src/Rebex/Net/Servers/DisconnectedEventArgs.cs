using System;
using System.Net;
using Rebex.Internal;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Contains event information for the event raised after a <see cref="ServerSession"/> is disconnected.
    /// </summary>
    public class DisconnectedEventArgs : EventArgs
    {
        private readonly ServerSession session;
        private readonly EndPoint client_endpoint;
        private readonly EndPoint server_endpoint;

        /// <summary>
        /// Gets the <see cref="ServerSession"/> associated with this event.
        /// </summary>
        public ServerSession Session
        {
            get
            {
                return session;
            }
        }

        /// <summary>
        /// Gets the <see cref="ServerUser"/> corresponding to the client.
        /// </summary>
        public ServerUser User
        {
            // Returns null when there is no session. Otherwise it reads the session's current User
            // when the property is called.
            get { return session != null ? session.User : null; }
        }

        /// <summary>
        /// Gets a System.Net.IPAddress representing the IP address of the communicating client.
        /// </summary>
        public IPAddress ClientAddress
        {
            // The address comes from the endpoint stored at construction, not from the session.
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
        /// Gets a System.Net.IPAddress representing the IP address of the communicating server.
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

        internal DisconnectedEventArgs(ServerSession session)
        {
            // The endpoints are copied at construction so they remain readable after the
            // disconnect. A null session throws here.
            client_endpoint = session.ClientEndPoint;
            server_endpoint = session.ServerEndPoint;
            this.session = session;
        }
    }
}
