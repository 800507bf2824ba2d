using System;
using System.Net;
using jalleza;
using Rebex.Net;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Represents the base class for authentication-related events.
    /// </summary>
    public abstract class AuthenticationBaseEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets the <see cref="ServerSession"/> object the request arrived on.
        /// </summary>
        public ServerSession Session
        {
            get { return session; }
        }
        private readonly ServerSession session;

        /// <summary>
        /// Gets the name of the user being authenticated.
        /// </summary>
        public string UserName
        {
            get { return userName; }
        }
        private readonly string userName;

        /// <summary>
        /// Gets the endpoint this client connected to.
        /// </summary>
        public EndPoint ServerEndPoint
        {
            get { return serverEndPoint; }
        }
        private readonly EndPoint serverEndPoint;

        /// <summary>
        /// Gets the IP address on which the server is running.
        /// </summary>
        public IPAddress ServerAddress
        {
            // Derived from the stored endpoint on each read.
            get { return Rebex.Internal.IPEndPointExtensions.GetAddress(serverEndPoint); }
        }
        
        /// <summary>
        /// Gets the client endpoint of this request.
        /// </summary>
        public EndPoint ClientEndPoint
        {
            get { return clientEndPoint; }
        }
        private readonly EndPoint clientEndPoint;

        /// <summary>
        /// Gets the IP address of the connecting client.
        /// </summary>
        public IPAddress ClientAddress
        {
            get { return Rebex.Internal.IPEndPointExtensions.GetAddress(clientEndPoint); }
        }

        /// <summary>
        /// Gets the client software version and build information.
        /// </summary>
        public string ClientSoftwareIdentifier
        {
            get { return clientSoftwareIdentifier; }
        }
        private readonly string clientSoftwareIdentifier;

        /// <summary>
        /// Gets the user collection, which can be modified by event handlers to dynamically authorize additional users that are not stored in <see cref="FileServerSettings.Users"/>.
        /// </summary>
        public ServerUserCollection Users
        {
            get { return users; }
        }
        private readonly ServerUserCollection users;
        
        /// <summary>
        /// Gets or sets a value that indicates the context object associated with the server session.
        /// </summary>
        public object Context
        {
            get { return context; }
            set { this.context = value; }
        }
        private object context;

        /// <summary>
        /// The endpoints, client identifier and Context are copied from the session at construction
        /// time. Later changes to the session are not reflected here, and setting Context does not
        /// write back to the session.
        /// </summary>
        internal AuthenticationBaseEventArgs(string userName, ServerSession session, ServerUserCollection users)
        {
            this.userName = userName;
            this.session = session;
            this.serverEndPoint = session.ServerEndPoint;
            this.clientEndPoint = session.ClientEndPoint;
            this.clientSoftwareIdentifier = session.cjsxy;
            this.users = users;
            // This starts from the session's context; a handler may replace it for this event.
            this.Context = session.Context;
        }
    }
}
