/*
 * Hosts SSH subsystem modules for a server and runs the SSH side of its connections. Each accepted
 * socket goes through OnAccepted, which reserves a numeric session id under a shared lock, wraps
 * an SshServerSession in a ServerSession and starts it. Session_Closed later releases that id and
 * removes the front-end session. Modules are registered by subsystem name, and channel requests
 * for subsystems and for direct and reverse TCP tunnels look them up there; tunnels need a
 * TunnelingModule stored under "tunneling". A nested AuthenticationHandler answers the session's
 * algorithm and authentication queries from the current SshParameters, the Diffie-Hellman cache
 * and the server's key list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Rebex.Net.Servers;
using Rebex;
using Rebex.Net.Servers.Core;
using Rebex.Net.Servers.Internal;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// SSH-specific module host whose main shared state is the sessions map and the module map; the
    /// sessions map is read and written only inside lock(locker).
    /// </summary>
    class SshServerModuleHost : ServerModuleHost
    {
        /// <summary>
        /// Guards sessions and sessionCounter; every access to either in this class happens while
        /// holding this object.
        /// </summary>
        private readonly object locker = new object();
        private readonly Server server;
        private readonly Type serverType;
        private readonly int serverId;

        /// <summary>
        /// Last id handed out; it wraps within 20 bits, as OnAccepted shows.
        /// </summary>
        private int sessionCounter;

        private SshParameters parameters;                 // not-null
        private DiffieHellmanParametersCache dhParamsCache;     // null if not assigned
        /// <summary>
        /// Maps session id to wrapper; a null value marks an id that OnAccepted has reserved but
        /// whose session is not built yet.
        /// </summary>
        private readonly Dictionary<int, ServerSession> sessions;
        /// <summary>
        /// One handler is shared by every session this host creates. It reads parameters through
        /// this host at call time, so a later assignment to SshParameters is seen by its queries.
        /// </summary>
        private readonly AuthenticationHandler authenticationHandler;
        /// <summary>
        /// Registered modules keyed by SubsystemName, so each name holds at most one module;
        /// "tunneling" and the default "shell" are looked up by these exact keys.
        /// </summary>
        private readonly Dictionary<string, SshSubsystemModule> sshModules;

        /// <summary>
        /// Raised after a module was added to or removed from this host.
        /// </summary>
        internal event EventHandler SubsystemsChanged;

        /// <summary>
        /// Gets or sets DH parameters.
        /// </summary>
        internal DiffieHellmanParametersCache DiffieHellmanParametersCache
        {
            get
            {
                return this.dhParamsCache;
            }

            set
            {
                // A null assignment installs a fresh default cache, so once the setter has run the
                // property never returns null.
                this.dhParamsCache = value ?? new DiffieHellmanParametersCache();
            }
        }

        /// <summary>
        /// Gets or sets SSH parameters of server.
        /// </summary>
        internal SshParameters SshParameters
        {
            get
            {
                return this.parameters;
            }

            set
            {
                // Null is replaced by default parameters so the field keeps its non-null rule.
                this.parameters = value ?? new SshParameters();
            }
        }

        public SshServerModuleHost(Server server)
            : base(server)
        {
            this.server = server;
            // The cached type and id are passed to log calls and to every session created here.
            this.serverType = server.GetType();
            this.serverId = server.ServerId;
            this.sessions = new Dictionary<int, ServerSession>();
            
            // Defaults exist from construction, so SshParameters is usable before any setter runs.
            parameters = new SshParameters();
            // The handler gets this host so it can read SshParameters and the DH cache when each
            // query arrives.
            authenticationHandler = new AuthenticationHandler(server, this);
            sshModules = new Dictionary<string, SshSubsystemModule>();
        }

        #region module handling

        protected internal override void Add(ServerModule module)
        {
            // Only SshSubsystemModule instances can be hosted; any other module type is refused
            // before any state changes.
            SshSubsystemModule sshModule = module as SshSubsystemModule;
            if (sshModule == null)
            {
                throw new NotSupportedException("This module cannot be hosted as an SSH subsystem.");
            }

            // A duplicate subsystem name is rejected here, before base.Add, leaving both
            // collections unchanged.
            if (sshModules.ContainsKey(sshModule.SubsystemName))
            {
                throw new InvalidOperationException("Module of same kind is already bound.");
            }

            this.sshModules.Add(sshModule.SubsystemName, sshModule);
            base.Add(module);
            // Subscribers are notified only after both the local map and the base collection hold
            // the module.
            this.OnSubsystemsChanged();
        }

        protected internal override bool Remove(ServerModule module)
        {
            // The base collection decides membership. The local map and the event are touched only
            // when it reports a removal, so removing a module that is not hosted returns false and
            // changes nothing here.
            var result = base.Remove(module);
            if (result)
            {
                this.sshModules.Remove(((SshSubsystemModule)module).SubsystemName);
                this.OnSubsystemsChanged();
            }

            return result;
        }

        private void OnSubsystemsChanged()
        {
            // Copying to a local means an unsubscribe between the null check and the call cannot
            // leave a null delegate to invoke.
            var handler = this.SubsystemsChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Resolves a subsystem request to a module and asks that module for a shell. On failure it
        /// returns null with a reason. On success the reason is set to null even if the module
        /// supplied one.
        /// </summary>
        internal override ISubsystem StartSubsystem(ServerUser sessionUser, ServerSession session, string name, out string reason)
        {
            // A request without a name is treated as the "shell" subsystem.
            if (name == null)
            {
                name = "shell";
            }

            ISubsystem ss = null;

            // A null entry in the map counts the same as a missing one. Example: a request for
            // "sftp" with no such module registered gives the reason "The 'sftp' subsystem is not
            // enabled."
            if (sshModules.TryGetValue(name, out SshSubsystemModule module) && module != null)
            {
                // ShellArguments bundles the server, module, host, session and user for the
                // module's CreateShell.
                var serverContext = new ShellArguments(server, module, this, session, sessionUser);
                this.server.WriteSessionLog(LogLevel.Debug, this.serverType, session.Id, "Starting {0}({1}) subsystem.", new object[] { module.GetType().Name, session.ClientEndPoint });
                ss = module.CreateShell(serverContext, out reason);
            }
            else
            {
                reason = "The '" + name + "' subsystem is not enabled.";
            }

            if (ss == null)
            {
                // A reason supplied by the module is kept. Only when the module returned null
                // without one is a generic message built, e.g. "Unable to initialize 'shell'
                // subsystem."
                if (reason == null)
                {
                    reason = "Unable to initialize '" + name + "' subsystem.";
                }

                this.server.WriteSessionLog(LogLevel.Debug, this.serverType, session.Id, "Rejected '{0}' subsystem.", new object[] { name });

                return null;
            }

            reason = null;

            return ss;
        }

        /// <summary>
        /// Allows a remote port-forward listener only when all three hold: a TunnelingModule is
        /// registered under "tunneling", the server settings are FileServerSettings with
        /// EnableReverseTunneling on, and TunnelAuthorizer approves the address and port for this
        /// user and session.
        /// </summary>
        internal override bool ValidateReverseTunnelingRequest(ServerUser sessionUser, ServerSession session, string bindAddress, int bindPort)
        {
            var has = sshModules.TryGetValue("tunneling", out SshSubsystemModule module);
            // A missing key leaves module null, which fails the type test, so the request is
            // refused.
            if (module is TunnelingModule && this.server.Settings is FileServerSettings fileServerSettings && fileServerSettings.EnableReverseTunneling)
            {
                if (TunnelAuthorizer.AuthorizeStartListening(this.server, sessionUser, session, bindAddress, bindPort))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Admits a connection arriving on a reverse-forwarded listener when the tunneling module
        /// is present and TunnelAuthorizer accepts the socket. The channel id then comes from
        /// ShellArguments.NextId, the same source used for direct tunnels.
        /// </summary>
        internal override bool CreateReverseChannel(ServerUser user, ServerSession session, Socket socket, out int channelId)
        {
            if(sshModules.TryGetValue("tunneling", out SshSubsystemModule module) &&
                module is TunnelingModule &&
                TunnelAuthorizer.AuthorizeIncomingTunnel(this.server, user, session, socket))
            {
                channelId = ShellArguments.NextId();
                return true;
            }

            // Failure always reports channel id 0.
            channelId = 0;
            return false;
        }

        /// <summary>
        /// Wraps the socket in a bridge whose channel type is "forwarded-tcpip". This method does
        /// no authorization itself and returns null when no TunnelingModule is registered.
        /// </summary>
        internal override ForwardedSocketBridge CreateReverseForwardedTcpIPChannel(ServerSession session, Socket socket, int channelId)
        {
            var has = sshModules.TryGetValue("tunneling", out SshSubsystemModule module);
            if (module is TunnelingModule)
            {
                this.server.WriteSessionLog(LogLevel.Debug, this.serverType, session.Id, "Starting {0}({1}) subsystem.", new object[] { module.GetType().Name, channelId });
                return new ForwardedSocketBridge("forwarded-tcpip", socket, channelId, this.server.LogWriter);
            }

            return null;
        }

        /// <summary>
        /// Handles an outgoing direct-tcpip tunnel. A new id is taken, and TunnelAuthorizer decides
        /// on the connection, starts it and reports the created subsystem through
        /// subsystemCallback; its result is returned unchanged.
        /// </summary>
        internal override bool StartDirectTcpIPChannel(ServerUser user, ServerSession session, string targetHost, int targetPort, Action<ISubsystem> subsystemCallback)
        {
            var has = sshModules.TryGetValue("tunneling", out SshSubsystemModule module);
            if (module is TunnelingModule)
            {
                int id = ShellArguments.NextId();
                this.server.WriteSessionLog(LogLevel.Debug, this.serverType, session.Id, "Starting {0}({1}) subsystem.", new object[] { module.GetType().Name, id });
                return TunnelAuthorizer.StartOutgoingTunnel(this.server, user, session, id, targetHost, targetPort, subsystemCallback);
            }

            // Without a tunneling module the request is logged with its target and refused.
            this.server.WriteSessionLog(LogLevel.Debug, this.serverType, session.Id, "Rejected tunneling request to '{0}:{1}'. Tunneling not enabled.", new object[] { targetHost, targetPort });
            return false;
        }

        internal override void HandleServerClose()
        {
            // GetActiveSessions returns a fresh list built under the lock. Session_Closed can
            // therefore remove map entries while this loop closes sessions without disturbing the
            // enumeration.
            foreach (ServerSession session in GetActiveSessions())
            {
                session.Close();
            }
        }

        /// <summary>
        /// Runs for each accepted socket. The first try block admits the connection, reserves an id
        /// and builds the session, and the second starts it. A failure in either releases the
        /// reserved id.
        /// </summary>
        protected internal override void OnAccepted(Socket socket)
        {
            // Stays -1 until an id is reserved. Reserved ids are never negative, so the cleanup in
            // the first catch removes nothing when the failure comes earlier.
            int id = -1;

            EndPoint endPoint;
            object context;
            IConnection session;
            ServerSession serverSession;

            try
            {
                endPoint = socket.RemoteEndPoint;
                this.server.Trace(LogLevel.Debug, "Accepted connection from {0}.", new object[] { endPoint });

                // TryAccept lets the server refuse the endpoint pair, and it supplies a context
                // object that is stored on the ServerSession below.
                if (!this.server.TryAccept(endPoint, socket.LocalEndPoint, out context))
                {
                    this.server.Trace(LogLevel.Debug, "Rejecting connection from {0}.", new object[] { endPoint });
                    socket.Close();
                    return;
                }

                // assign an ID to this session and allocate a slot
                lock (this.locker)
                {
                    // Advances the counter, keeps only its low 20 bits and skips ids still in the
                    // map. Example: from 0xFFFFF the next value is 0x100000 & 0xFFFFF = 0, so ids
                    // restart at 0 and any id whose session has not closed is stepped over.
                    do
                    {
                        this.sessionCounter = (this.sessionCounter + 1) & 0x000FFFFF;
                    }
                    while (this.sessions.ContainsKey(this.sessionCounter));

                    id = this.sessionCounter;
                    // The slot is reserved with null at once, inside the same lock, so a
                    // concurrent accept cannot pick this id while the session is being built.
                    this.sessions.Add(id, null);
                }

                // initialize SSH session
                session = this.CreateServerSession(socket, id);
                if (session == null)
                {
                    throw new NotSupportedException("Unsupported protocol.");
                }

                // The wrapper and the connection reference each other through fidwf, which
                // Session_Closed and the authentication handler use to get back to the wrapper.
                serverSession = new ServerSession(session);
                serverSession.Context = context;
                session.fidwf = serverSession;

                // assign
                lock (this.locker)
                {
                    // Publishes the finished wrapper; only from here does GetActiveSessions report
                    // it.
                    this.sessions[id] = serverSession;
                }
            }
            catch (Exception ex)
            {
                // Initialization errors are only traced, and no session is started for this
                // socket.
                this.server.Trace(LogLevel.Info, "Error while initializing session: {0}", new object[] { ex });

                // remove slot
                lock (this.locker)
                {
                    this.sessions.Remove(id);
                }

                return;
            }

            try
            {
                this.server.WriteSessionLog(LogLevel.Info, this.serverType, id, "Started on connection from {0}.", new object[] { endPoint });

                // The close handler is attached before wkdoy runs, so it is in place for any close
                // raised from then on.
                session.pzzot = this.server.LogWriter;
                session.mbdop += this.Session_Closed;
                session.wkdoy();
            }
            catch (Exception ex)
            {
                // remove slot
                lock (this.locker)
                {
                    // The slot is dropped here as well; if Session_Closed already removed it,
                    // Remove just returns false.
                    this.sessions.Remove(id);
                }

                var socketException = ex as SocketException;
                // A non-socket exception gives code 0, which falls to the unhandled branch.
                var socketCode = socketException == null ? 0 : fbpgm.moupj(socketException);

                // socket closed by remote client or aborted
                if (socketCode == 10053 || socketCode == 10054)
                {
                    this.server.WriteSessionLog(LogLevel.Info, this.serverType, id, "Connection from {0} aborted by client before negotiation.", new object[] { endPoint });
                }
                else
                {
                    // unhandled exception
                    this.server.OnUnhandledException(serverSession, this.serverType, ex);
                }
            }
        }

        /// <summary>
        /// Writes log messages about finished session and closes front-end part of the session.
        /// </summary>        
        private void Session_Closed(object sender, ValueEventArgs<Exception> e)
        {
            // Only the caller that actually removes the id from the map goes on to report and
            // clean up; any later call for the same id, including one after OnAccepted has dropped
            // the slot, returns without logging or RemoveSession.
            IConnection session = (IConnection)sender;
            ServerSession wrapperSession = (ServerSession)session.fidwf;
            int id = session.mykul;

            lock (this.locker)
            {
                if (!this.sessions.Remove(id))
                {
                    return;
                }
            }

            // A null exception means a normal close. An SshException with IsSafe set is treated as
            // expected, and any other exception is reported to OnUnhandledException before the
            // close is logged.
            Exception exception = e.lqysc;

            var sshException = exception as Rebex.Net.Protocols.Ssh.SshException;
            if (exception != null && (sshException == null || !sshException.IsSafe))
            {
                this.server.OnUnhandledException(wrapperSession, this.serverType, e.lqysc);
            }

            // The close is logged before RemoveSession drops the wrapper from the server side.
            this.server.WriteSessionLog(LogLevel.Info, this.serverType, id, "Closed connection from {0}.", new object[] { wrapperSession.ClientEndPoint });

            // close front-end part of the session
            this.server.RemoveSession(wrapperSession);
        }

        /// <summary>
        /// Builds the SSH transport for one socket. Limits, timeouts, the banner and the tokens are
        /// read from server.Settings when the session is created, and the base SSH parameters come
        /// from GetBaseParameters of the current SshParameters.
        /// </summary>
        private IConnection CreateServerSession(Socket socket, int sessionId)
        {
            return new SshServerSession(socket, serverType, serverId, sessionId, authenticationHandler)
            {
                cchpp = this.server.Settings.Banner,
                BaseSshParameters = this.SshParameters.GetBaseParameters(),
                sheal = this.server.Settings.MaxAuthenticationAttempts,
                MaxTransferredBytes = this.server.Settings.MaxSessionTransferredBytes,
                MaxDuration = this.server.Settings.MaxSessionDuration,
                fcmpg = this.server.Settings.MaxIdleDuration,
                gygjw = this.server.Settings.MaxAuthenticationDuration,
                jbnqf = this.server.Settings.IgnoreKeepAlive,
                usccq = this.server.Settings.KeepAlivePeriod,
                fvifg = this.server.Settings.MaxPacketLength,
                boozc = this.server.Settings.AllowUnspecifiedWindowSize,
                CancellationToken = this.server.Settings.CancellationToken,
                ConnectionClosingToken = this.server.Settings.ConnectionClosingToken,
            };
        }

        /// <summary>
        /// Finds best-fit certificate or private key for selected host key algorithm.
        /// </summary>
        /// <param name="forAlgorithm">
        /// Designated algorithm. <see cref="SshHostKeyAlgorithm.Certificate"/> cannot be set unless key or certificate
        /// of one of the standard algorithms is requested as well.
        /// </param>
        /// <returns>
        /// Instance of certificate or private key or null if designated algorithm was not found in collection.
        /// </returns>
        private SshPrivateKey GetBestHostKey(SshHostKeyAlgorithm forAlgorithm)
        {
            // The Certificate flag is split off so the remaining bits name one base algorithm.
            // Example: RSA | Certificate gives requestedCertificate true and forAlgorithm RSA.
            bool requestedCertificate = (forAlgorithm & SshHostKeyAlgorithm.Certificate) == SshHostKeyAlgorithm.Certificate;
            forAlgorithm &= ~SshHostKeyAlgorithm.Certificate;

            // Keys are tried in the server's order, and the first match wins.
            foreach (var key in this.server.Keys)
            {
                var cert = key.Certificate;

                // standard keys
                if (cert == null)
                {
                    // A plain key matches only a plain request with exactly the same algorithm
                    // value.
                    if (!requestedCertificate && key.KeyAlgorithm == forAlgorithm)
                    {
                        return key;
                    }

                    continue;
                }

                // certificates
                if (!requestedCertificate)
                {
                    // A key that carries a certificate is never returned for a plain request.
                    continue;
                }

                // For certificates, the algorithm comes from the certificate. Only RSA, DSA and
                // the three listed ECDSA curves can match, so a certificate request for any other
                // algorithm returns null.
                switch (cert.KeyAlgorithm)
                {
                    case Rebex.Security.Certificates.KeyAlgorithm.RSA:
                        if (forAlgorithm == SshHostKeyAlgorithm.RSA)
                        {
                            return key;
                        }

                        break;
                    case Rebex.Security.Certificates.KeyAlgorithm.ECDsa:
                        switch (cert.GetCurveName())
                        {
                            case "1.2.840.10045.3.1.7":
                                if (forAlgorithm == SshHostKeyAlgorithm.ECDsaNistP256)
                                {
                                    return key;
                                }

                                break;
                            case "1.3.132.0.34":
                                if (forAlgorithm == SshHostKeyAlgorithm.ECDsaNistP384)
                                {
                                    return key;
                                }

                                break;
                            case "1.3.132.0.35":
                                if (forAlgorithm == SshHostKeyAlgorithm.ECDsaNistP521)
                                {
                                    return key;
                                }

                                break;
                        }

                        break;
                    case Rebex.Security.Certificates.KeyAlgorithm.DSA:
                        if (forAlgorithm == SshHostKeyAlgorithm.DSS)
                        {
                            return key;
                        }

                        break;
                }
            }

            return null;
        }

        internal override IEnumerable<ServerSession> GetActiveSessions()
        {
            // The snapshot is taken under the lock. Null placeholders for sessions still being
            // built are skipped, so callers see only complete sessions and can iterate without
            // holding the lock.
            var list = new List<ServerSession>();

            lock (this.locker)
            {
                foreach (ServerSession session in this.sessions.Values)
                {
                    if (session != null)
                    {
                        list.Add(session);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Host key used for signing with a specific host key algorithm.
        /// </summary>
        private class AsymmetricKey : SshHostKey
        {
            /// <summary>
            /// The private key both signs and supplies the public blob.
            /// </summary>
            private readonly SshPrivateKey key;
            /// <summary>
            /// Wire name chosen in negotiation, e.g. "rsa-sha2-256". The same name is used for the
            /// blob and for signing so that the two agree.
            /// </summary>
            private readonly string hostKeyAlgorithm;

            public AsymmetricKey(SshPrivateKey key, string hostKeyAlgorithm)
            {
                this.key = key;
                this.hostKeyAlgorithm = hostKeyAlgorithm;
            }

            public byte[] pvxnv()
            {
                return this.key.GetPublicKeyBlob(this.hostKeyAlgorithm);
            }

            public byte[] eponx(byte[] data)
            {
                return this.key.Sign(data, this.hostKeyAlgorithm, false);
            }
        }

        /// <summary>
        /// Provides authentication and key exchange settings to SSH sessions.
        /// </summary>
        private class AuthenticationHandler : ISessionStarter, SshAlgorithmCatalog
        {
            private readonly Server server;
            private readonly SshServerModuleHost sshHost;

            public AuthenticationHandler(Server server, SshServerModuleHost sshHost)
            {
                this.server = server;
                this.sshHost = sshHost;
            }

            bool SshAlgorithmCatalog.gplha(int keySize, out DiffieHellmanParameters parameters)
            {
                // Requested group sizes below MinimumDiffieHellmanKeySize are refused, and the out
                // value is left at its default. The cache is assigned by ConfigureModuleHost.
                if (keySize >= this.sshHost.SshParameters.MinimumDiffieHellmanKeySize)
                {
                    // Example: with a minimum of 2048, a request for 1024 returns false, while
                    // 2048 or 4096 is served from the cache.
                    parameters = this.sshHost.DiffieHellmanParametersCache.GetDiffieHellmanParameters(keySize);
                    return true;
                }

                parameters = default(DiffieHellmanParameters);
                return false;
            }

            int[] SshAlgorithmCatalog.mcesp()
            {
                // The minimum key size is passed to the cache, which decides which sizes are
                // offered.
                return this.sshHost.DiffieHellmanParametersCache.GetSupportedKeySizes(this.sshHost.SshParameters.MinimumDiffieHellmanKeySize);
            }

            /// <summary>
            /// Collects the host key algorithms the server can sign with. Plain keys add their own
            /// algorithm flag, certified keys add a flag taken from the certificate, and
            /// SshParameters then filters these against what is enabled.
            /// </summary>
            string[] SshAlgorithmCatalog.kwzpn()
            {
                var parameters = this.sshHost.SshParameters;

                var types = SshHostKeyAlgorithm.None;
                var certTypes = SshHostKeyAlgorithm.None;
                var certKeySize = 0;

                // go through all private keys
                foreach (var key in this.server.Keys)
                {
                    var cert = key.Certificate;

                    // use standard algorithm
                    if (cert == null)
                    {
                        types |= key.KeyAlgorithm;
                        continue;
                    }

                    // use and update assigned standard algorithm
                    switch (cert.KeyAlgorithm)
                    {
                        case Rebex.Security.Certificates.KeyAlgorithm.RSA:
                            certTypes |= SshHostKeyAlgorithm.RSA;
                            // certKeySize ends up as the size of the last RSA certificate in key
                            // order; it is the only size passed on.
                            certKeySize = cert.GetKeySize();
                            break;
                        case Rebex.Security.Certificates.KeyAlgorithm.ECDsa:
                            // The curve OID, as GetBestHostKey reads it, is compared against
                            // the same three OIDs.
                            switch (cert.GetCurveName())
                            {
                                case "1.2.840.10045.3.1.7":
                                    certTypes |= SshHostKeyAlgorithm.ECDsaNistP256;
                                    break;
                                case "1.3.132.0.34":
                                    certTypes |= SshHostKeyAlgorithm.ECDsaNistP384;
                                    break;
                                case "1.3.132.0.35":
                                    certTypes |= SshHostKeyAlgorithm.ECDsaNistP521;
                                    break;
                            }
                            // ECDSA certificates on any other curve add no flag.
                            break;
                        case Rebex.Security.Certificates.KeyAlgorithm.DSA:
                            certTypes |= SshHostKeyAlgorithm.DSS;
                            break;
                    }
                }

                return parameters.GetActiveHostKeyAlgorithms(types, certTypes, certKeySize);
            }

            SshHostKey SshAlgorithmCatalog.waxap(string publicKey)
            {
                // An unknown or unmatched name yields null, which the session reports as a
                // missing server key.
                var key = this.GetSupportedPublicMethod(publicKey);
                return key == null ? null : new AsymmetricKey(key, publicKey);
            }

            /// <summary>
            /// Maps a host key algorithm wire name to a server key. All four RSA names share one
            /// plain RSA key, and the x509v3 names add the Certificate flag so only certified keys
            /// match. Example: "x509v3-ecdsa-sha2-nistp384" asks for ECDsaNistP384 | Certificate.
            /// </summary>
            private SshPrivateKey GetSupportedPublicMethod(string publicKey)
            {
                switch (publicKey)
                {
                    case "ssh-rsa":
                    case "rsa-sha2-256":
                    case "rsa-sha2-512":
                    case "ssh-rsa-sha256@ssh.com":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.RSA);
                    case "ssh-dss":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.DSS);
                    case "x509v3-sign-rsa":
                    case "x509v3-rsa2048-sha256":
                    case "x509v3-sign-rsa-sha256@ssh.com":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.RSA | SshHostKeyAlgorithm.Certificate);
                    case "x509v3-ecdsa-sha2-nistp256":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ECDsaNistP256 | SshHostKeyAlgorithm.Certificate);
                    case "x509v3-ecdsa-sha2-nistp384":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ECDsaNistP384 | SshHostKeyAlgorithm.Certificate);
                    case "x509v3-ecdsa-sha2-nistp521":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ECDsaNistP521 | SshHostKeyAlgorithm.Certificate);
                    case "x509v3-sign-dss":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.DSS | SshHostKeyAlgorithm.Certificate);
                    case "ssh-ed25519":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ED25519);
                    case "ecdsa-sha2-nistp256":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ECDsaNistP256);
                    case "ecdsa-sha2-nistp384":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ECDsaNistP384);
                    case "ecdsa-sha2-nistp521":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ECDsaNistP521);
                    case "ecdsa-sha2-1.3.132.0.10":
                        return this.sshHost.GetBestHostKey(SshHostKeyAlgorithm.ECDsaSecp256k1);
                    // Unknown names return null.
                    default:
                        return null;
                }
            }

            /// <summary>
            /// A new hooks object is created for each authentication request. The ServerSession is
            /// recovered through fidwf, which OnAccepted sets.
            /// </summary>
            ISshAuthenticator ISessionStarter.nzzba(IConnection serverSession, EndPoint endPoint, string serviceName, string userName)
            {
                var sshSession = (ServerSession)serverSession.fidwf;
                return new AuthenticationRequestHooks(server, this.sshHost, sshSession, endPoint, serviceName, userName);
            }

            /// <summary>
            /// Read on each access, so it follows the current SshParameters.
            /// </summary>
            bool ISessionStarter.mzofy => this.sshHost.SshParameters.UseStrictKeyExchange;

            /// <summary>
            /// The handler itself serves as the algorithm catalog.
            /// </summary>
            SshAlgorithmCatalog ISessionStarter.jvcrf()
            {
                return this;
            }

            string[] SshAlgorithmCatalog.tiyxb()
            {
                // The client-to-server cipher list is requested with a null argument.
                return this.sshHost.SshParameters.GetCiphersC2S(null);
            }

            /// <summary>
            /// The flag tells whether this side encrypts with the cipher (server to client) or
            /// decrypts with it (client to server), as the key exchange passes it.
            /// </summary>
            SshCipherAlgorithm SshAlgorithmCatalog.wasfl(string cipher, bool encrypt)
            {
                // A null cipher name yields no algorithm.
                if (cipher == null)
                {
                    return null;
                }

                var sshParameters = this.sshHost.SshParameters;
                // Each call builds a new instance from the current parameters.
                return new SshCipherAlgorithm(cipher, encrypt, sshParameters);
            }

            string[] SshAlgorithmCatalog.gfvda(string remoteSoftware)
            {
                // The remote software string is passed through unchanged to GetMacsC2S.
                return this.sshHost.SshParameters.GetMacsC2S(remoteSoftware);
            }

            SshMac SshAlgorithmCatalog.cdamu(string mac)
            {
                return SshMac.tkokd(mac);
            }

            private string[] GetSupportedMacsServer(string cipher)
            {
                return this.sshHost.SshParameters.GetMacsS2C(false, cipher);
            }

            /// <summary>
            /// Maps a key exchange name to its exchange hash, and unknown names get null. Example:
            /// "ecdh-sha2-nistp384" gives SHA384 and "diffie-hellman-group16-sha512" gives SHA512.
            /// </summary>
            HashingAlgorithm SshAlgorithmCatalog.qqgxz(string exchangeHash)
            {
                switch (exchangeHash)
                {
                    case "diffie-hellman-group1-sha1":
                    case "diffie-hellman-group14-sha1":
                    case "diffie-hellman-group-exchange-sha1":
                        return new HashingAlgorithm(HashingAlgorithmId.SHA1);
                    case "diffie-hellman-group14-sha256":
                    case "diffie-hellman-group-exchange-sha256":
                    case "curve25519-sha256":
                    case "curve25519-sha256@libssh.org":
                    case "ecdh-sha2-1.3.132.0.10":
                    case "ecdh-sha2-nistp256":
                        return new HashingAlgorithm(HashingAlgorithmId.SHA256);
                    case "ecdh-sha2-nistp384":
                        return new HashingAlgorithm(HashingAlgorithmId.SHA384);
                    case "ecdh-sha2-nistp521":
                    case "diffie-hellman-group15-sha512":
                    case "diffie-hellman-group16-sha512":
                    case "diffie-hellman-group17-sha512":
                    case "diffie-hellman-group18-sha512":
                        return new HashingAlgorithm(HashingAlgorithmId.SHA512);
                    default:
                        return null;
                }
            }

            string[] SshAlgorithmCatalog.tfdbu()
            {
                var sshParameters = this.sshHost.SshParameters;
                var list = new List<string>();

                // always allow none
                list.Add("none");

                // zlib
                if (sshParameters.Compression)
                {
                    // "zlib" follows "none" only when Compression is on, so the list has either
                    // one entry or two.
                    list.Add("zlib");
                }

                return list.ToArray();
            }

            int? SshAlgorithmCatalog.jasjj(string compression)
            {
                // Only "zlib" has a level; "none" and any other name return null.
                if (compression != "zlib")
                {
                    return null;
                }

                return this.sshHost.SshParameters.CompressionLevel;
            }

            private string[] GetSupportedEncryptionCiphersServer()
            {
                return this.sshHost.SshParameters.GetCiphersS2C();
            }

            /// <summary>
            /// Key-exchange algorithms, followed by the markers that offer extension negotiation
            /// ("ext-info-s") and, when enabled, strict key exchange.
            /// </summary>
            string[] SshAlgorithmCatalog.ormwu(string remoteSoftware)
            {
                var parameters = this.sshHost.SshParameters;
                var list = new List<string>(parameters.kogdi());
                if (!list.Contains("ext-info-s"))
                    list.Add("ext-info-s");
                if (parameters.UseStrictKeyExchange && !list.Contains("kex-strict-s-v00@openssh.com"))
                    list.Add("kex-strict-s-v00@openssh.com");
                return list.ToArray();
            }

            /// <summary>
            /// Signature algorithms accepted for public-key authentication (ext-info
            /// "server-sig-algs"): the plain key algorithms that the SSH parameters enable.
            /// </summary>
            string[] SshAlgorithmCatalog.iobir()
            {
                // Passes Any with Certificate cleared, no certificate types and size 0, so
                // certificate algorithms never appear. Unlike the host key list, this does not
                // depend on which keys the server holds.
                return this.sshHost.SshParameters.GetActiveHostKeyAlgorithms(SshHostKeyAlgorithm.Any & ~SshHostKeyAlgorithm.Certificate, SshHostKeyAlgorithm.None, 0);
            }
        }
    }
}
