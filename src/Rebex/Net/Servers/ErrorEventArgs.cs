using System;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Contains event information for an error that occurred in a server module.
    /// The event is raised when a server module cannot process a command due to an unhandled exception.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        private ServerSession session;
        private int session_id;
        private Type module_type;
        private Exception error;

        /// <summary>
        /// Gets the <see cref="ServerSession"/> that experienced an error.
        /// </summary>
        public ServerSession Session
        {
            get
            {
                return session;
            }

            private set
            {
                session = value;
            }
        }

        /// <summary>
        /// Gets the identifier of the related session.
        /// </summary>
        public int SessionId
        {
            get
            {
                return session_id;
            }

            private set
            {
                session_id = value;
            }
        }


        /// <summary>
        /// Gets the type of the module that raised the error.
        /// </summary>
        public Type ModuleType
        {
            get
            {
                return module_type;
            }

            private set
            {
                module_type = value;
            }
        }

        /// <summary>
        /// Gets the exception that was not handled.
        /// </summary>
        public Exception Error
        {
            get
            {
                return error;
            }

            private set
            {
                error = value;
            }
        }

        /// <summary>
        /// The session must not be null, because its Id is read straight away.
        /// </summary>
        internal ErrorEventArgs(ServerSession session, Type moduleType, Exception error)
        {
            Session = session;
            // The id is copied at construction, so it stays available on the event as captured.
            SessionId = session.Id;
            ModuleType = moduleType;
            Error = error;
        }
    }
}
