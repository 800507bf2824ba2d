using System;
using System.Net;
using jalleza;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Represents a session of a client connected to the server.
    /// </summary>
    public class ServerSession
    {
        private readonly IConnection session;
        private object context;

        internal ServerSession(IConnection session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            this.session = session;
        }

        /// <summary>
        /// Gets the session identifier, unique among the live sessions of its host.
        /// </summary>
        public int Id
        {
            get { return this.session.mykul; }
        }

        /// <summary>
        /// Gets or sets a user-defined object associated with the session.
        /// </summary>
        public object Context
        {
            get { return this.context; }
            set { this.context = value; }
        }

        /// <summary>
        /// Gets the client's end point.
        /// </summary>
        public EndPoint ClientEndPoint
        {
            get { return this.session.jjtvc; }
        }

        /// <summary>
        /// Gets the server's end point of the connection.
        /// </summary>
        public EndPoint ServerEndPoint
        {
            get { return this.session.lwndu; }
        }

        /// <summary>
        /// Gets the software identifier the client sent in its version string.
        /// </summary>
        internal string cjsxy
        {
            get { return this.session.cvjdr; }
        }

        /// <summary>
        /// Gets the authenticated user, or null before authentication.
        /// </summary>
        public ServerUser User
        {
            get { return this.session.fnzcy as ServerUser; }
        }

        /// <summary>
        /// Gets the current state of the session.
        /// </summary>
        public SessionState State
        {
            get { return (SessionState)this.session.dsuvo; }
        }

        /// <summary>
        /// Closes the session, telling the client why.
        /// </summary>
        public void Close()
        {
            this.session.fctpv();
        }

        /// <summary>
        /// Closes the session at once.
        /// </summary>
        internal void CloseInternal()
        {
            this.session.Dispose();
        }
    }
}
