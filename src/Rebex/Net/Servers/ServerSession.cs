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
        /// <summary>
        /// The session whose code runs on the current thread, set while a handler or a file
        /// system call runs on behalf of a session.
        /// </summary>
        [ThreadStatic]
        private static ServerSession current;

        private readonly gzrer session;
        private object context;

        internal ServerSession(gzrer session)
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

        /// <summary>
        /// Makes this session the current one on the calling thread until the returned object is
        /// disposed; the previous one is restored then.
        /// </summary>
        internal IDisposable EnterExecutionContext()
        {
            return new ExecutionScope(this);
        }

        internal IDisposable SetCallerContext()
        {
            return this.EnterExecutionContext();
        }

        internal IDisposable lkyqr()
        {
            return this.EnterExecutionContext();
        }

        private sealed class ExecutionScope : IDisposable
        {
            private readonly ServerSession previous;
            private bool disposed;

            public ExecutionScope(ServerSession session)
            {
                this.previous = current;
                current = session;
            }

            public void Dispose()
            {
                if (this.disposed)
                    return;
                this.disposed = true;
                current = this.previous;
            }
        }
    }
}
