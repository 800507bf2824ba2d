using System;
using Rebex.Internal;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Contains event information for the authentication method check.
    /// The event is raised when the client tries to authenticate, before the authentication takes place.
    /// </summary>
    public class PreAuthenticationEventArgs : AuthenticationBaseEventArgs, IExtensionData
    {
        /// <summary>
        /// Set once by the constructor and never changed afterwards, so every Accept call is
        /// limited to this mask.
        /// </summary>
        private AuthenticationMethods allowed_authentications;
        /// <summary>
        /// Starts as None because the constructor calls Reject, so a handler that does nothing
        /// rejects the attempt.
        /// </summary>
        private AuthenticationMethods accepted_authentications;
        /// <summary>
        /// Set only by AcceptWithoutAuthentication; stays null when the handler uses Reject or
        /// Accept.
        /// </summary>
        private ServerUser auto_user;
        private SshAuthenticationMethod methods;
        private const string SshAuthenticationMethodsKey = "SshAuthenticationMethods";

        internal ServerUser AutoUser
        {
            get { return auto_user; }
            private set { auto_user = value; }
        }

        /// <summary>
        /// Gets the authentication methods allowed for the user.
        /// Depends on the information provided by the client and user settings.
        /// </summary>
        public AuthenticationMethods AllowedMethods
        {
            get
            {
                return allowed_authentications;
            }
        }

        /// <summary>
        /// Gets the authentication methods accepted for the user.
        /// This value is set a result of calling <see cref="Reject"/> or <see cref="Accept(Rebex.Net.Servers.AuthenticationMethods, object)"/>.
        /// </summary>
        public AuthenticationMethods AcceptedMethods
        {
            get { return accepted_authentications; }
        }

        /// <summary>
        /// Rejects authentication attempt for this user.
        /// </summary>
        public void Reject()
        {
            // Reject does not clear AutoUser or Context that an earlier
            // AcceptWithoutAuthentication call set, only the accepted mask.
            accepted_authentications = AuthenticationMethods.None;
        }

        /// <summary>
        /// Accepts authentication attempt.
        /// Authentication methods that are stated both in the <see cref="AllowedMethods"/> field value and in the <paramref name="methods"/> passed in the method call will be allowed.
        /// </summary>
        /// <param name="methods">Supported authentication methods.</param>
        public void Accept(AuthenticationMethods methods)
        {
            // The result is the intersection, so methods the client or user settings do not allow
            // are dropped. For example, Allowed = Password|PublicKey and methods =
            // PublicKey|KeyboardInteractive gives Accepted = PublicKey.
            accepted_authentications = allowed_authentications & methods;
        }

        /// <summary>
        /// Accepts authentication attempt.
        /// Authentication methods that are stated both in the <see cref="AllowedMethods"/> field value and in the <paramref name="methods"/> passed in the method call will be allowed.
        /// </summary>
        /// <param name="methods">Supported authentication methods.</param>
        /// <param name="context">User Authentication context.</param>
        public void Accept(AuthenticationMethods methods, object context)
        {
            Accept(methods);
            // The methods are accepted before the context is stored. An empty intersection still
            // stores the context.
            base.Context = context;
        }

        /// <summary>
        /// Accepts authentication attempt.
        /// Authentication methods that are stated both in the <see cref="AllowedMethods"/> field value and in the <paramref name="methods"/> passed in the method call will be allowed.
        /// </summary>
        /// <param name="methods">Supported authentication methods.</param>
        public void Accept(params AuthenticationMethods[] methods)
        {
            // A null array is refused. An empty array gives None, which behaves like Reject.
            if (methods == null) throw new ArgumentNullException("methods");

            var authenticationMethods = AuthenticationMethods.None;

            foreach (var item in methods)
            {
                // The array entries are OR-ed together, so repeated entries add nothing, then the
                // combined value is masked by AllowedMethods.
                authenticationMethods |= item;
            }

            Accept(authenticationMethods);
        }

        /// <summary>
        /// Accepts authentication attempt and authenticates the client without further authentication (typically for public-key authentication).
        /// </summary>
        /// <param name="user">The <see cref="ServerUser"/> instance corresponding to the client.</param>
        public void AcceptWithoutAuthentication(ServerUser user)
        {
            AcceptWithoutAuthentication(user, null);
        }

        /// <summary>
        /// Accepts authentication attempt and authenticates the client without further authentication (typically for public-key authentication).
        /// </summary>
        /// <param name="user">The <see cref="ServerUser"/> instance corresponding to the client.</param>
        /// <param name="context">User Authentication context.</param>
        public void AcceptWithoutAuthentication(ServerUser user, object context)
        {
            AutoUser = user;
            // This flag replaces the accepted mask outright and is not limited by AllowedMethods.
            accepted_authentications = AuthenticationMethods.AuthenticatedWithoutUserAuthentication;
            base.Context = context;
        }

        internal SshAuthenticationMethod Methods
        {
            get
            {
                return methods;
            }
            private set
            {
                methods = value;
            }
        }

        internal PreAuthenticationEventArgs(string userName, ServerSession session, ServerUserCollection users, AuthenticationMethods allowedMethods)
            : base(userName, session, users)
        {
            allowed_authentications = allowedMethods;
            // By default any SSH authentication method is allowed until SetExtensionData narrows
            // it.
            Methods = SshAuthenticationMethod.Any;
            // Accepted starts as None, so a handler has to accept explicitly.
            Reject();
        }

        object IExtensionData.GetExtensionData(string option)
        {
            // The only extension option supported is SshAuthenticationMethodsKey. Any other name
            // throws.
            if (option != SshAuthenticationMethodsKey)
                throw new InvalidOperationException("Unsupported option.");

            return Methods;
        }

        void IExtensionData.SetExtensionData(string option, object value)
        {
            // Uses the same literal as SshAuthenticationMethodsKey; the two must stay identical.
            if (option != "SshAuthenticationMethods") throw new InvalidOperationException("Unsupported option.");

            // Only a boxed SshAuthenticationMethod is accepted. Null or any other type throws
            // ArgumentException and leaves Methods unchanged.
            if (value is SshAuthenticationMethod)
            {
                Methods = (SshAuthenticationMethod)value;
            }
            else
            {
                throw new ArgumentException("Invalid argument.", "value");
            }
        }
    }
}
