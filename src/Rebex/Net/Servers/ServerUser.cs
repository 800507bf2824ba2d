using System;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Represents a user account of the server.
    /// </summary>
    public class ServerUser
    {
        private readonly string name;
        private readonly string password;

        /// <summary>
        /// The user this one was copied from, or null if it is an original.
        /// </summary>
        private readonly ServerUser source;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerUser"/> class.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> or <paramref name="password"/> is <see langword="null"/>.</exception>
        public ServerUser(string userName, string password)
        {
            if (userName == null)
                throw new ArgumentNullException("userName");
            if (password == null)
                throw new ArgumentNullException("password");

            this.name = userName;
            this.password = password;
        }

        /// <summary>
        /// Copies the account of another user; the copy stands for the same stored user.
        /// </summary>
        internal ServerUser(ServerUser user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            this.name = user.name;
            this.password = user.password;
            this.source = user.GetUser();
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Returns true if the password matches; a null password (public key authentication) never
        /// does.
        /// </summary>
        internal bool CheckPassword(string password)
        {
            return password != null && string.Equals(this.password, password, StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns the stored user this object stands for: the original of a copy, else itself.
        /// </summary>
        internal ServerUser GetUser()
        {
            return this.source ?? this;
        }
    }
}
