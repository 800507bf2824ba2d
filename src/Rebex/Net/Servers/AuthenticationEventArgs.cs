using System;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Contains user authentication event information.
    /// </summary>
    public class AuthenticationEventArgs : AuthenticationBaseEventArgs
    {
        private string password;
        private SshPublicKey key;
        private ServerUser auto_user;
        /// <summary>
        /// Set from the constructor argument and read-only for handlers; it guards AcceptPartially
        /// against a second partial step.
        /// </summary>
        private bool partially_accepted;
        /// <summary>
        /// This flag records a partial acceptance, not a full one. Accept clears it and
        /// AcceptPartially sets it.
        /// </summary>
        private bool user_accepted;

        /// <summary>
        /// Gets the password supplied by the client. Can be <c>null</c> if the client chose a different authentication method.
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }

            private set
            {
                password = value;
            }
        }

        /// <summary>
        /// Gets the public key supplied by the client.
        /// </summary>
        public SshPublicKey Key
        {
            get
            {
                return key;
            }

            private set
            {
                key = value;
            }
        }

        internal ServerUser AutoUser
        {
            get { return auto_user; }
            private set { auto_user = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the client has provided both the password and the public key to authenticate.
        /// </summary>
        public bool PartiallyAccepted
        {
            get
            {
                return partially_accepted;
            }
            private set
            {
                partially_accepted = value;
            }
        }

        internal bool UserAccepted
        {
            get
            {
                return user_accepted;
            }
            private set
            {
                user_accepted = value;
            }
        }

        /// <summary>
        /// Accepts authentication request and authenticates the client.
        /// </summary>
        /// <param name="user">The <see cref="ServerUser"/> instance corresponding to the client.</param>
        public void Accept(ServerUser user)
        {
            // A full accept is marked by a non-null AutoUser with UserAccepted false. Passing null
            // here leaves AutoUser null, which has the same state as Reject.
            AutoUser = user;
            UserAccepted = false;
        }

        /// <summary>
        /// Accepts authentication request and authenticates the client.
        /// </summary>
        /// <param name="user">The <see cref="ServerUser"/> instance corresponding to the client.</param>
        /// <param name="context">User Authentication context.</param>
        public void Accept(ServerUser user, object context)
        {
            Accept(user);
            Context = context;
        }

        /// <summary>
        /// Partially accepts the user.
        /// If the user has already supplied both the password and public key, an <see cref="InvalidOperationException"/> is thrown.
        /// </summary>
        public void AcceptPartially()
        {
            // Once both the password and the key have been supplied, partial acceptance is refused
            // and a handler has to Accept or Reject instead.
            if (PartiallyAccepted)
                throw new InvalidOperationException("The user has already supplied both the password and public key during this authentication session.");

            // Clearing AutoUser keeps a partial accept from also counting as a full one.
            AutoUser = null;
            UserAccepted = true;
        }

        /// <summary>
        /// Partially accepts the user.
        /// If the user has already supplied both the password and public key, an <see cref="InvalidOperationException"/> is thrown.
        /// </summary>
        /// <param name="context">User Authentication context.</param>
        public void AcceptPartially(object context)
        {
            AcceptPartially();
            // The context is stored only after the partial-accept check passes, so an exception
            // leaves the earlier context as it was.
            Context = context;
        }

        /// <summary>
        /// Rejects authentication request for this user.
        /// </summary>
        public void Reject()
        {
            // Both fields are cleared, so Reject cancels an earlier Accept or AcceptPartially made
            // in the same handler.
            AutoUser = null;
            UserAccepted = false;
        }

        internal AuthenticationEventArgs(string userName, ServerSession session, ServerUserCollection users,
                                         string password, SshPublicKey key, bool partiallyAccepted)
            : base(userName, session, users)
        {
            // Either credential can be null, depending on the method the client chose.
            Password = password;
            Key = key;
            PartiallyAccepted = partiallyAccepted;
        }
    }
}
