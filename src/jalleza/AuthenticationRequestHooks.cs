/*
 * Decides SSH user authentication for one session and requested service. The constructor works out
 * once which method names the user may try, and later calls check a none request, a password, a
 * public key query or a signature against the server's user lookup. Only the "ssh-connection"
 * service is served; for any other, each check returns null or false. A password or a public key
 * can yield a partial result, kept in partiallyAuthenticated, and the other kind is then offered
 * as the remaining method. A successful public key query records the key and lookup result as
 * pending for the following signature check, and every other check clears that state.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Rebex;
using Rebex.Net;
using Rebex.Net.Servers;
using Rebex.Net.Servers.Core;

namespace jalleza
{
    internal class AuthenticationRequestHooks : ISshAuthenticator
    {
        #region Constructor

        public AuthenticationRequestHooks(Server server, ServerModuleHost host, ServerSession session, EndPoint clientEndPoint, string serviceName, string userName)
        {
            this.server = server;
            this.host = host;
            this.session = session;
            this.clientEndPoint = clientEndPoint;
            this.serviceName = serviceName;
            this.userName = userName;

            // This must run after serviceName is assigned and before GetAllowedMethods, which
            // returns an empty list unless this flag is true.
            isConnectionService = IsConnectionService(this.serviceName);

            ServerUser user;
            // The allowed methods are computed once per instance, and the user found for external
            // authentication is kept for the later none check.
            allowedMethods = GetAllowedMethods(out user);
            externalUser = user;

            var settings = this.server.Settings as FileServerSettings;
            if (settings != null)
            {
                // Only FileServerSettings carries this flag; for any other settings type it stays
                // false.
                acceptAnyPublicKey = settings.ptnxr;
            }
        }

        #endregion

        #region Properties

        private readonly Server server;
        private readonly ServerModuleHost host;
        private readonly ServerSession session;
        private readonly EndPoint clientEndPoint;
        private readonly string serviceName;
        private readonly string userName;
        private readonly bool isConnectionService;
        private readonly string[] allowedMethods;
        private readonly ServerUser externalUser;
        private readonly bool acceptAnyPublicKey;
        /// <summary>
        /// This is set after a partial success by one method, and it is passed into the next lookup
        /// as the starting value of its ref flag.
        /// </summary>
        private bool partiallyAuthenticated;
        /// <summary>
        /// Holds the lookup result saved by a successful public key query, matched by
        /// pendingPublicKey, until the next check clears it.
        /// </summary>
        private ServerUser pendingUser;
        private byte[] pendingPublicKey;
        private bool pendingPartial;

        private const string NoneMethod = "none";
        private const string PasswordMethod = "password";
        private const string KeyboardInteractiveMethod = "keyboard-interactive";
        private const string PublicKeyMethod = "publickey";

        #endregion

        #region Methods

        private bool IsConnectionService(string service)
        {
            return serviceName == "ssh-connection";
        }

        /// <summary>
        /// Combines the server's per-user methods with the SSH method flags. When the host is an
        /// SshServerModuleHost, the flags are narrowed further by that host's SSH parameters.
        /// </summary>
        private string[] GetAllowedMethods(out ServerUser user)
        {
            user = null;
            if (!isConnectionService)
            {
                return new string[0];
            }
            ServerUser foundUser;
            Rebex.Net.SshAuthenticationMethod sshMethods;
            var methods = server.xrdqx(session, userName, out foundUser, out sshMethods);
            var enabledMethods = sshMethods;
            var subsystemHost = host as SshServerModuleHost;
            if (subsystemHost != null)
            {
                enabledMethods &= subsystemHost.SshParameters.AuthenticationMethods;
            }
            // External authentication overrides everything else: only "none" is offered, and the
            // found user is handed back for the none check.
            if ((methods & Rebex.Net.Servers.AuthenticationMethods.External) == Rebex.Net.Servers.AuthenticationMethods.External)
            {
                user = foundUser;
                return new string[] { NoneMethod };
            }
            var result = new List<string>();
            // Example: per-user Password and PublicKey, with Password and PublicKey enabled but
            // not KeyboardInteractive, gives {"password", "publickey"}. A per-user password
            // permission can yield both the password and keyboard-interactive names.
            if ((methods & Rebex.Net.Servers.AuthenticationMethods.Password) == Rebex.Net.Servers.AuthenticationMethods.Password)
            {
                if ((enabledMethods & Rebex.Net.SshAuthenticationMethod.Password) != 0)
                {
                    result.Add(PasswordMethod);
                }
                if ((enabledMethods & Rebex.Net.SshAuthenticationMethod.KeyboardInteractive) != 0)
                {
                    result.Add(KeyboardInteractiveMethod);
                }
            }
            if ((methods & Rebex.Net.Servers.AuthenticationMethods.PublicKey) == Rebex.Net.Servers.AuthenticationMethods.PublicKey)
            {
                if ((enabledMethods & Rebex.Net.SshAuthenticationMethod.PublicKey) != 0)
                {
                    result.Add(PublicKeyMethod);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Is the "ssh-connection" service requested?
        /// </summary>
        bool ISshAuthenticator.gmcek()
        {
            return isConnectionService;
        }

        /// <summary>
        /// Gets the authentication methods that can continue.
        /// </summary>
        string[] ISshAuthenticator.ibkst()
        {
            return allowedMethods;
        }

        /// <summary>
        /// Gets a hook to perform "none" authentication.
        /// </summary>
        umcaf ISshAuthenticator.xnotl()
        {
            if (!isConnectionService)
            {
                return null;
            }
            // Any new attempt drops a pending public key, so a later signature check must repeat
            // the lookup.
            ResetPendingPublicKey();
            ServerUser user = externalUser;
            if (user != null)
            {
                // This succeeds only for an externally authenticated user found in the
                // constructor; otherwise it returns null.
                return new uvbzv(host, session, user);
            }
            return null;
        }

        /// <summary>
        /// Gets a hook to perform password authentication.
        /// </summary>
        IKeyboardInteractiveExchange ISshAuthenticator.hkyfr()
        {
            if (!isConnectionService)
            {
                return null;
            }
            // No credentials are checked here; the call only clears pending public key state.
            ResetPendingPublicKey();
            return null;
        }

        /// <summary>
        /// Gets a hook to perform keyboard-interactive authentication.
        /// </summary>
        bool ISshAuthenticator.rjblo(string p0, string p1)
        {
            if (!isConnectionService)
            {
                return false;
            }
            // Likewise, this only clears pending state and reports false.
            ResetPendingPublicKey();
            return false;
        }

        /// <summary>
        /// Each entry is tagged with the server type and this session's id.
        /// </summary>
        private void Log(LogLevel level, string format, params object[] args)
        {
            server.WriteSessionLog(level, server.GetType(), session.Id, format, args);
        }

        /// <summary>
        /// Gets a hook to verify a client password against an authentication database.
        /// </summary>
        ycayd ISshAuthenticator.cwqli(string password)
        {
            if (!isConnectionService)
            {
                return null;
            }
            ResetPendingPublicKey();
            // The ref flag starts from any earlier partial success. The code reads it back after
            // the lookup as the lookup's partial verdict for this password.
            bool partial = partiallyAuthenticated;
            var user = server.weute(session, userName, password, null, ref partial);
            if (user != null)
            {
                Log(LogLevel.Info, "Authentication for \'{0}\' succeeded.", new object[] { userName });
                return new ycayd(new uvbzv(host, session, user));
            }
            // A partial password result counts only while publickey is still allowed. In that case
            // publickey becomes the sole remaining method; otherwise the attempt is logged as
            // failed.
            if (partial && System.Array.IndexOf<string>(allowedMethods, PublicKeyMethod) >= 0)
            {
                Log(LogLevel.Info, "Authentication for \'{0}\' succeeded partially.", new object[] { userName });
                partiallyAuthenticated = true;
                string[] remainingMethods = new string[] { PublicKeyMethod };
                return new ycayd(remainingMethods);
            }
            Log(LogLevel.Info, "Authentication for \'{0}\' failed.", new object[] { userName });
            return null;
        }

        /// <summary>
        /// Gets a hook to verify a client public key against an authentication database.
        /// </summary>
        bool ISshAuthenticator.nuoay(Rebex.Net.SshPublicKey key)
        {
            if (!isConnectionService)
            {
                return false;
            }
            // A repeated query for the same key is answered from the pending result without
            // another lookup.
            if (pendingPublicKey != null)
            {
                if (ByteArrayHelper.ugrwe(pendingPublicKey, key.GetPublicKey()))
                {
                    return true;
                }
            }
            ResetPendingPublicKey();
            // When the settings flag read in the constructor is set, the key is reported
            // acceptable without a lookup and nothing is marked pending, so the signature check
            // performs its own lookup.
            if (acceptAnyPublicKey)
            {
                return true;
            }
            bool partial = partiallyAuthenticated;
            var user = server.weute(session, userName, null, key, ref partial);
            if (user != null || partial)
            {
                if (partial)
                {
                    Log(LogLevel.Info, "Authentication for \'{0}\' will succeed partially when signature has been verified.", new object[] { userName });
                }
                else
                {
                    Log(LogLevel.Info, "Authentication for \'{0}\' will succeed when signature has been verified.", new object[] { userName });
                }
                // Saves the key bytes and lookup result so that qmfmt can reuse them if it
                // receives the same key.
                pendingPublicKey = key.GetPublicKey();
                pendingUser = user;
                pendingPartial = partial;
                return true;
            }
            Log(LogLevel.Info, "Authentication for \'{0}\' failed.", new object[] { userName });
            return false;
        }

        /// <summary>
        /// Gets a hook to verify a client signature against an authentication database.
        /// </summary>
        ycayd ISshAuthenticator.qmfmt(Rebex.Net.SshPublicKey key, byte[] data, byte[] signature, string algorithm)
        {
            if (!isConnectionService)
            {
                return null;
            }
            bool found = false;
            bool partial = false;
            ServerUser user = null;
            // Pending state is cleared whether or not the key matches, so it serves at most one
            // signature check.
            if (pendingPublicKey != null)
            {
                if (ByteArrayHelper.ugrwe(pendingPublicKey, key.GetPublicKey()))
                {
                    found = true;
                    user = pendingUser;
                    partial = pendingPartial;
                }
                ResetPendingPublicKey();
            }
            if (!found)
            {
                // With no matching pending entry, the key is looked up now, seeded with any
                // earlier partial success.
                partial = partiallyAuthenticated;
                user = server.weute(session, userName, null, key, ref partial);
            }
            if (user != null || partial)
            {
                // The signature is verified only after the key itself passed the lookup. A bad
                // signature fails even for a fully authorised user.
                if (!key.xfrgp(data, signature, algorithm))
                {
                    Log(LogLevel.Info, "Authentication for \'{0}\' failed due to invalid signature.", new object[] { userName });
                    return null;
                }
                if (user != null)
                {
                    Log(LogLevel.Info, "Authentication for \'{0}\' succeeded.", new object[] { userName });
                    return new ycayd(new uvbzv(host, session, user));
                }
                if (partial)
                {
                    // Example: allowedMethods {"password", "publickey"} leaves {"password"} as the
                    // remaining method. If neither password nor keyboard-interactive is allowed,
                    // the partial result falls through to failure.
                    var remainingMethods = new List<string>();
                    if (System.Array.IndexOf<string>(allowedMethods, PasswordMethod) >= 0)
                    {
                        remainingMethods.Add(PasswordMethod);
                    }
                    if (System.Array.IndexOf<string>(allowedMethods, KeyboardInteractiveMethod) >= 0)
                    {
                        remainingMethods.Add(KeyboardInteractiveMethod);
                    }
                    if (remainingMethods.Count > 0)
                    {
                        Log(LogLevel.Info, "Authentication for \'{0}\' succeeded partially.", new object[] { userName });
                        partiallyAuthenticated = true;
                        return new ycayd(remainingMethods.ToArray());
                    }
                }
            }
            Log(LogLevel.Info, "Authentication for \'{0}\' failed.", new object[] { userName });
            return null;
        }

        private void ResetPendingPublicKey()
        {
            pendingPublicKey = null;
            pendingUser = null;
            pendingPartial = false;
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Returned on full success. Each call forwards to the module host with the captured
        /// session and, except for the reverse forwarded channel, the authenticated user.
        /// </summary>
        internal class uvbzv : umcaf
        {
            private readonly ServerModuleHost host;
            private readonly ServerSession session;
            private readonly ServerUser user;
            public uvbzv(ServerModuleHost host, ServerSession session, ServerUser user)
            {
                this.host = host;
                this.session = session;
                this.user = user;
            }
            ISubsystem umcaf.qdkub(string name, string argument, out string error)
            {
                return host.StartSubsystem(user, session, name, out error);
            }
            bool umcaf.mlrck(string address, int port)
            {
                return host.ValidateReverseTunnelingRequest(user, session, address, port);
            }
            bool umcaf.hrkys(Socket socket, out int port)
            {
                return host.CreateReverseChannel(user, session, socket, out port);
            }
            ForwardedSocketBridge umcaf.brasj(Socket socket, int port)
            {
                return host.CreateReverseForwardedTcpIPChannel(session, socket, port);
            }
            bool umcaf.mveuc(string address, int port, Action<ISubsystem> callback)
            {
                return host.StartDirectTcpIPChannel(user, session, address, port, callback);
            }
            /// <summary>
            /// Exposes the authenticated user as a plain object.
            /// </summary>
            object umcaf.tapjz()
            {
                return user;
            }
        }

        #endregion
    }
}
