/*
 * Runs an SSH-based server: it holds host keys, user accounts and endpoint bindings, and starts or
 * stops listening sockets that pass accepted connections to module hosts. Bind creates one
 * ServerSocket and one ServerModuleHost per distinct endpoint, and further modules bound to the
 * same endpoint join that host. Sessions call back into the internal methods to raise the public
 * events (pre-authentication, authentication, connecting, disconnected, error). A handler
 * exception is logged and turned into a refusal or ignored, so it never reaches the session.
 * lockRoot guards run state, sockets, modules and bindings, while the hosts list has its own lock
 * that is only ever taken inside or apart from lockRoot, never the other way round.
 */
namespace Rebex.Net.Servers.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    public class Server : IDisposable
    {
        /// <summary>
        /// Shared by all Server instances and only changed through Interlocked.Increment, so each
        /// server gets a distinct id; the first server created in the process gets 1.
        /// </summary>
        private static int lastId;

        /// <summary>
        /// Held by Start, Stop, Bind, the private Unbind, Dispose and IsRunning so that isRunning,
        /// isDisposed, sockets, modules and bindings change together; hosts is guarded separately.
        /// </summary>
        private readonly object lockRoot = new object();
        private readonly int id;
        private ILogWriter logWriter;
        private ServerSettings settings;
        private readonly SshPrivateKeyCollection keys = new SshPrivateKeyCollection();
        /// <summary>
        /// Keys compare case-insensitively, so "Admin" and "admin" name the same account and adding
        /// both is a duplicate key.
        /// </summary>
        private readonly Dictionary<string, ServerUser> users = new Dictionary<string, ServerUser>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Wraps the same dictionary rather than a copy, so accounts added through Users are what
        /// the default authentication path finds with TryGetValue.
        /// </summary>
        private readonly ServerUserCollection publicUsers;
        private readonly List<ServerModule> modules = new List<ServerModule>();
        /// <summary>
        /// IPEndPoint equality compares address and port, so binding a second module to an equal
        /// endpoint finds this socket and reuses its host instead of opening another listener.
        /// </summary>
        private readonly Dictionary<IPEndPoint, ServerSocket> sockets = new Dictionary<IPEndPoint, ServerSocket>();
        private readonly BindingCollection bindings = new BindingCollection();
        /// <summary>
        /// Every host created by Bind is added here and removed once its last module is unbound;
        /// LockHosts reads it under its own lock.
        /// </summary>
        private readonly List<ServerModuleHost> hosts = new List<ServerModuleHost>();
        private readonly IEnumerable<ServerSession> sessions;
        private bool isRunning;
        private bool isDisposed;

        public Server()
        {
            this.id = Interlocked.Increment(ref lastId);

            this.publicUsers = new ServerUserCollection(this.users);
            this.sessions = new Internal.ServerSessionCollection(this);
            this.settings = new ServerSettings();
        }

        internal int ServerId => this.id;

        internal void OnCustomEventHandlerException(Exception exception)
        {
            this.Trace(LogLevel.Error, "Error occurred in custom event handler: {0}", exception);
        }

        public event EventHandler<PreAuthenticationEventArgs> PreAuthentication;

        /// <summary>
        /// Returns the authentication methods a session may offer for a username. Without a
        /// PreAuthentication handler it returns the server settings and places no per-method limit;
        /// with one, the handler's results replace the settings, may preselect a user and set the
        /// session context.
        /// </summary>
        internal AuthenticationMethods xrdqx(ServerSession caller, string username, out ServerUser user, out SshAuthenticationMethod allowedMethod)
        {
            AuthenticationMethods allowedMethods = this.settings.AllowedAuthenticationMethods;

            user = null;

            // Copying the delegate to a local before the null check keeps a concurrent unsubscribe
            // from making the invocation null.
            var handler = this.PreAuthentication;
            if (handler != null)
            {
                PreAuthenticationEventArgs e = new PreAuthenticationEventArgs(username, caller, this.publicUsers, allowedMethods);
                using (caller.SetCallerContext())
                {
                    try
                    {
                        handler(this, e);
                    }
                    catch (Exception exception)
                    {
                        // A failing handler denies everything: the result is None, the out method
                        // is None, and user stays null from the assignment above.
                        this.OnCustomEventHandlerException(exception);
                        allowedMethod = SshAuthenticationMethod.None;
                        return AuthenticationMethods.None;
                    }
                }

                // The handler can narrow or widen the methods taken from settings, since
                // AcceptedMethods replaces them rather than being intersected with them.
                allowedMethods = e.AcceptedMethods;
                user = e.AutoUser;
                allowedMethod = e.Methods;
                caller.Context = e.Context;
            }
            else
            {
                // With no handler, user stays null and any method is allowed, limited only by the
                // returned settings value.
                allowedMethod = SshAuthenticationMethod.Any;
            }
            return allowedMethods;
        }

        public event EventHandler<AuthenticationEventArgs> Authentication;

        /// <summary>
        /// Resolves the account for a login attempt and reports through allow whether the handler
        /// accepted the user outright. With no Authentication handler it looks the name up in users
        /// and keeps the account only if CheckPassword passes, and allow is set to false. The
        /// session context is written back on both paths.
        /// </summary>
        internal ServerUser weute(ServerSession caller, string username, string password, SshPublicKey publicKey, ref bool allow)
        {
            ServerUser user;
            // Starting from the current context means the no-handler path writes the same context
            // back unchanged.
            object userAuthContext = caller.Context;

            var handler = this.Authentication;
            if (handler != null)
            {
                AuthenticationEventArgs e = new AuthenticationEventArgs(username, caller, this.publicUsers, password, publicKey, allow);
                using (caller.SetCallerContext())
                {
                    try
                    {
                        handler(this, e);
                    }
                    catch (Exception exception)
                    {
                        this.OnCustomEventHandlerException(exception);
                        // On a handler exception the method returns null before allow or the
                        // context are touched, so both keep the values the caller passed in.
                        return null;
                    }
                }

                user = e.AutoUser;
                userAuthContext = e.Context;
                // Whatever the handler left in UserAccepted wins, even when it did not change it
                // from the incoming allow value.
                allow = e.UserAccepted;
            }
            else
            {
                this.users.TryGetValue(username, out user);
                if (user != null && !user.CheckPassword(password))
                {
                    user = null;
                }

                // The built-in path never marks a user as accepted outright; the caller only gets
                // the account, or null for an unknown name or a wrong password.
                allow = false;
            }

            caller.Context = userAuthContext;
            return user;
        }

        public event EventHandler<ConnectingEventArgs> Connecting;

        /// <summary>
        /// Decides whether a new connection is kept. With no Connecting handler every connection is
        /// accepted with a null context; a handler sets Accept and Context, and a handler exception
        /// rejects the connection.
        /// </summary>
        internal bool TryAccept(EndPoint remoteEndPoint, EndPoint localEndPoint, out object userContext)
        {
            var handler = this.Connecting;
            if (handler != null)
            {
                ConnectingEventArgs e = new ConnectingEventArgs(remoteEndPoint, localEndPoint);
                try
                {
                    handler(this, e);
                }
                catch (Exception exception)
                {
                    this.OnCustomEventHandlerException(exception);
                    userContext = null;
                    return false;
                }

                userContext = e.Context;
                return e.Accept;
            }
            userContext = null;
            return true;
        }

        public event EventHandler<DisconnectedEventArgs> Disconnected;

        /// <summary>
        /// Only raises Disconnected for the closing session; handler exceptions are logged and
        /// swallowed so closing goes on.
        /// </summary>
        internal void RemoveSession(ServerSession caller)
        {
            var handler = this.Disconnected;
            if (handler != null)
            {
                DisconnectedEventArgs e = new DisconnectedEventArgs(caller);
                using (caller.SetCallerContext())
                {
                    try
                    {
                        handler(this, e);
                    }
                    catch (Exception exception)
                    {
                        this.OnCustomEventHandlerException(exception);
                    }
                }
            }
        }

        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// Logs an unhandled session error with the session id, then raises ErrorOccurred. The
        /// outer catch swallows any further failure, including one from logging, so error reporting
        /// cannot throw into the session.
        /// </summary>
        internal void OnUnhandledException(ServerSession caller, Type source, Exception exception)
        {
            try
            {
                this.WriteSessionLog(LogLevel.Error, source, caller.Id, "Error: {0}", exception);

                var handler = this.ErrorOccurred;
                if (handler != null)
                {
                    ErrorEventArgs e = new ErrorEventArgs(caller, source, exception);
                    using (caller.SetCallerContext())
                    {
                        try
                        {
                            handler(this, e);
                        }
                        catch (Exception exception2)
                        {
                            this.OnCustomEventHandlerException(exception2);
                        }
                    }
                }
            }
            catch
            {
                // don't throw exceptions when handling error events
            }
        }

        /// <summary>
        /// Each overload returns early when there is no log writer or the writer's Level is above
        /// the message level, so messages are only formatted when they will be written.
        /// </summary>
        internal void Trace(LogLevel level, string message)
        {
            // do not compute message if tracing not enabled
            var logWriter = this.LogWriter;
            if (logWriter == null || LogWriter.Level > level)
                return;
            // Server-level entries use the server id and the "Server" subsource.
            LogWriter.Write(level, GetType(), this.ServerId, "Server", message);
        }

        internal void Trace(LogLevel level, string format, params object[] args)
        {
            // do not compute message if tracing not enabled
            var logWriter = this.LogWriter;
            if (logWriter == null || LogWriter.Level > level)
                return;
            // The format is applied with the invariant culture, so numbers and dates look the same
            // whatever culture the thread uses.
            this.Trace(level, String.Format(CultureInfo.InvariantCulture, format, args));
        }

        internal void Trace(LogLevel level, Type type, int sessionId, string message)
        {
            // do not compute message if tracing not enabled
            var logWriter = this.LogWriter;
            if (logWriter == null || LogWriter.Level > level)
                return;
            // Session entries still carry the server id, and the session id goes into the text;
            // for session 7 and message "Closed" the text is "Session 7: Closed".
            LogWriter.Write(level, type, this.ServerId, "Server", String.Format(CultureInfo.InvariantCulture, "Session {0}: {1}", sessionId, message));
        }

        internal void WriteSessionLog(LogLevel level, Type type, int sessionId, string format, params object[] args)
        {
            // do not compute message if tracing not enabled
            var logWriter = this.LogWriter;
            if (logWriter == null || LogWriter.Level > level)
                return;
            this.Trace(level, type, sessionId, String.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Unlike WriteSessionLog, it passes sessionId as the writer's id argument and uses the
        /// caller's subsource instead of "Server", with no "Session" prefix in the text.
        /// </summary>
        internal void olskl(LogLevel level, Type type, int sessionId, string subsource, string format, params object[] args)
        {
            // do not compute message if tracing not enabled
            var logWriter = this.LogWriter;
            if (logWriter == null || LogWriter.Level > level)
                return;
            LogWriter.Write(level, type, sessionId, subsource, String.Format(CultureInfo.InvariantCulture, format, args));
        }

        public ILogWriter LogWriter
        {
            get { return this.logWriter; }
            set { this.logWriter = value; }
        }

        /// <summary>
        /// Applies the server's configuration to a newly created host before modules are added.
        /// </summary>
        internal virtual void ConfigureModuleHost(ServerModuleHost host)
        {
        }

        /// <summary>
        /// Bind calls this while holding lockRoot, so the hosts lock is taken inside lockRoot here,
        /// which matches the order Dispose uses.
        /// </summary>
        internal virtual void OnHostAdded(ServerModuleHost host)
        {
            lock (this.hosts)
            {
                this.hosts.Add(host);
            }
        }

        /// <summary>
        /// The private Unbind calls this after lockRoot is released, so only the hosts lock is
        /// held.
        /// </summary>
        internal virtual void OnHostRemoved(ServerModuleHost host)
        {
            lock (this.hosts)
            {
                this.hosts.Remove(host);
            }
        }

        /// <summary>
        /// Indicates whether the server is running (can accept connections).
        /// </summary>
        public bool IsRunning
        {
            get
            {
                lock (this.lockRoot)
                {
                    return this.isRunning;
                }
            }
        }

        /// <summary>
        /// Gets the general settings of the server.
        /// </summary>
        public ServerSettings Settings
        {
            get { return this.settings; }
            // Null is rejected because the settings are read without checks by xrdqx, Bind and
            // Stop.
            internal set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.settings = value;
            }
        }

        /// <summary>
        /// Gets the collection of available user accounts.
        /// </summary>
        public ServerUserCollection Users
        {
            get { return this.publicUsers; }
        }

        /// <summary>
        /// The same dictionary that backs Users, exposed as IDictionary.
        /// </summary>
        internal IDictionary<string, ServerUser> UsersInternal
        {
            get { return this.users; }
        }

        /// <summary>
        /// Gets the collection of SSH private keys.
        /// </summary>
        public ICollection<SshPrivateKey> Keys
        {
            get { return this.keys; }
        }

        /// <summary>
        /// Gets the list of available modules.
        /// </summary>
        public IEnumerable<ServerModule> Modules
        {
            get { return this.modules; }
        }

        /// <summary>
        /// Gets the list of bindings.
        /// </summary>
        public BindingCollection Bindings
        {
            get { return this.bindings; }
        }

        /// <summary>
        /// Gets an enumerable list of sessions currently connected to the server.
        /// </summary>
        public IEnumerable<ServerSession> Sessions => this.sessions;

        /// <summary>
        /// Launches the server. The server starts listening for connections from clients.
        /// </summary>
        public void Start()
        {
            try
            {
                // The license check runs before any state is touched, and its exception is
                // rethrown as InvalidOperationException with the same message.
                LicenseVerifier.Verify(ProductInfo.GetEdition());
            }
            catch (LicenseCheckException exception)
            {
                throw new InvalidOperationException(exception.Message);
            }

            lock (this.lockRoot)
            {
                // A disposed server cannot be restarted; CheckDisposed throws
                // ObjectDisposedException.
                this.CheckDisposed();

                if (this.isRunning)
                    throw new InvalidOperationException("Server has already been started.");

                // if anything goes wrong, stop the sockets again
                bool started = false;
                try
                {
                    // mark as "started" now, so other parts can access Server.IsRunning, etc.
                    this.isRunning = true;
                    // Keys stay read-only for as long as the server runs; Stop and a failed Start
                    // make them writable again.
                    this.keys.IsReadOnly = true;

                    // Both checks run after isRunning is set, so their exceptions go through the
                    // finally block below, which resets the state. For example, an empty Keys
                    // collection throws here, and finally sets isRunning back to false and makes
                    // Keys writable.
                    if (this.keys.Count == 0)
                        throw new InvalidOperationException("No SSH server keys found in FileServer.Keys collection. Add some keys before starting the server.");

                    if (this.bindings.Count == 0)
                        throw new InvalidOperationException("No bindings found in FileServer.Bindings collection. Bind the server to an endpoint before starting.");

                    this.Trace(LogLevel.Info, "Starting server.");

                    // start in all sockets
                    foreach (ServerSocket socket in this.sockets.Values)
                        this.Start(socket);
                    // Only set once every socket has started; if one socket throws, the finally
                    // block stops the sockets that were already listening.
                    started = true;

                    this.Trace(LogLevel.Info, "Server started.");
                }
                finally
                {
                    // Rollback path: any exception above leaves the server stopped with writable
                    // keys, so Start can be called again after the cause is fixed.
                    if (!started)
                    {
                        foreach (ServerSocket socket in this.sockets.Values)
                        {
                            if (socket.IsListening)
                                this.Stop(socket);
                        }
                        this.isRunning = false;
                        this.keys.IsReadOnly = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the server. The server stops accepting new connections and closes all existing connections
        /// unless sessions are to be kept alive.
        /// </summary>
        public void Stop()
        {
            lock (this.lockRoot)
            {
                this.CheckDisposed();

                // Stop on a server that is not running throws instead of doing nothing.
                if (!this.isRunning)
                    throw new InvalidOperationException("Server is not running.");

                this.Trace(LogLevel.Info, "Stopping server.");

                // stop listening in all sockets
                foreach (ServerSocket socket in this.sockets.Values)
                    this.Stop(socket);

                // close all connections
                if (!this.settings.KeepSessionsAlive)
                {
                    // Skipped when KeepSessionsAlive is set, so existing sessions outlive the
                    // listeners and only new connections stop.
                    foreach (var session in this.sessions)
                        session.Close();
                }

                // The running flag is cleared after the sockets stop and sessions close, all under
                // lockRoot, so IsRunning reads true until the shutdown is done.
                this.isRunning = false;
                this.keys.IsReadOnly = false;

                this.Trace(LogLevel.Info, "Server stopped.");
            }
        }

        private void Start(ServerSocket socket)
        {
            socket.Start();
            this.Trace(LogLevel.Info, "Listening for connections at {0}.", socket.EndPoint);
        }

        private void Stop(ServerSocket socket)
        {
            // Checking IsListening first lets the Start rollback and Stop call this for sockets
            // that never started, and logs only real transitions.
            if (socket.IsListening)
            {
                socket.Stop();
                this.Trace(LogLevel.Info, "No longer listening for connections at {0}.", socket.EndPoint);
            }
        }

        private void EnsureDestroyed(ServerSocket socket)
        {
            // The listening state is read before Dispose so the log line reflects whether the
            // socket was still accepting connections when it was destroyed.
            bool isListening = socket.IsListening;
            socket.Dispose();
            if (isListening)
            {
                this.Trace(LogLevel.Info, "No longer listening for connections at {0}.", socket.EndPoint);
            }
        }

        internal void CheckDisposed()
        {
            if (this.isDisposed)
                throw new ObjectDisposedException("Server");
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Runs under lockRoot and returns at once if already disposed, so repeated calls are
            // harmless. Unlike Stop, it closes sessions whatever KeepSessionsAlive says.
            lock(this.lockRoot)
            {
                if (this.isDisposed)
                    return;
                this.isDisposed = true;
                this.isRunning = false;
                foreach(ServerSocket socket in this.sockets.Values)
                    socket.Dispose();
                foreach(var session in this.sessions)
                    session.CloseInternal();
                this.sockets.Clear();
                // The hosts lock is taken inside lockRoot, the same order Bind uses through
                // OnHostAdded.
                lock (this.hosts)
                {
                    this.hosts.Clear();
                }
            }
        }

        /// <summary>
        /// Attaches modules to a default port.
        /// </summary>
        /// <param name="module">Module to be bound to the default port.</param>
        public void Bind(ServerModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");

            // Binds to all IPv4 interfaces on the port the module reports as its default.
            this.Bind(new IPEndPoint(IPAddress.Any, module.GetDefaultPort()), module);
        }

        /// <summary>
        /// Attaches modules to a given port on all interfaces.
        /// </summary>
        /// <param name="port">Port to bind the module to.</param>
        /// <param name="module">Module to be attached to the port.</param>
        public void Bind(int port, ServerModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");

            this.Bind(new IPEndPoint(IPAddress.Any, port), module);
        }

        /// <summary>
        /// Attaches modules to a given endpoint.
        /// </summary>
        /// <param name="endPoint">Port to bind the module to.</param>
        /// <param name="module">Module to be attached to the port.</param>
        public void Bind(IPEndPoint endPoint, ServerModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");
            // A null endpoint throws NotSupportedException, not ArgumentNullException as the
            // module check does.
            var endPointRef = endPoint;
            if (endPointRef == null)
                throw new NotSupportedException("Unsupported endpoint.");

            lock (this.lockRoot)
            {
                this.CheckDisposed();

                ServerSocket socket;
                bool existing;
                ServerModuleHost host;
                // A new endpoint gets a new host holding this module, registered in hosts, and a
                // ServerSocket built with that host and with backlog and buffer sizes taken from
                // the current settings.
                if (!this.sockets.TryGetValue(endPointRef, out socket))
                {
                    existing = false;
                    host = module.CreateHost(this);
                    // The host is configured before the first module is added to it.
                    this.ConfigureModuleHost(host);
                    host.Add(module);
                    this.OnHostAdded(host);

                    socket = new ServerSocket(endPointRef, null, host);
                    // Socket options are copied once at bind time, so later changes to Settings do
                    // not affect sockets that already exist.
                    socket.BacklogSize = this.Settings.MaxPendingConnectionsQueueLength;
                    socket.AutoAccept = true;
                    socket.ReceiveBufferSize = this.settings.ReceiveBufferSize;
                    socket.SendBufferSize = this.settings.SendBufferSize;
                    this.sockets.Add(endPointRef, socket);
                }
                else
                {
                    existing = true;
                    // For an endpoint that is already bound, the host is read back from the
                    // socket's CallerContext and the module joins it.
                    host = (ServerModuleHost)socket.CallerContext;
                    host.Add(module);
                }
                // The module list gets an entry on every Bind, so a module bound to two endpoints
                // appears twice.
                this.modules.Add(module);
                this.bindings.AddInternal(endPointRef, module);

                // Only a newly created socket is started, and only while the server runs;
                // otherwise Start opens it later. A reused socket is already in the state the
                // server is in.
                if (!existing)
                {
                    if (this.isRunning)
                        this.Start(socket);
                }
            }
        }

        /// <summary>
        /// Removes the given module from connection co-handlers.
        /// </summary>
        /// <param name="module">Module to be removed.</param>
        public void Unbind(ServerModule module)
        {
            var moduleRef = module;
            if (moduleRef == null)
                throw new ArgumentNullException("module");

            // Each public Unbind overload collects the matching bindings and throws when none
            // match, except the parameterless one, which does nothing when nothing is bound.
            var bs = this.bindings.GetBindings(module);
            if (bs.Count == 0)
                throw new InvalidOperationException("Module is not bound.");

            this.Unbind(bs);
        }

        /// <summary>
        /// Removes the module bound to given port from connection co-handlers.
        /// </summary>
        /// <param name="endPoint">Port to be removed.</param>
        public void Unbind(IPEndPoint endPoint)
        {
            var endPointRef = endPoint;
            if (endPointRef == null)
                throw new ArgumentNullException("endPoint");

            var bs = this.bindings.GetBindings(endPoint);
            if (bs.Count == 0)
                throw new InvalidOperationException("Endpoint is not bound.");

            this.Unbind(bs);
        }

        /// <summary>
        /// Removes all modules bound to the given address from connection co-handlers.
        /// </summary>
        /// <param name="address">Address to be removed.</param>
        public void Unbind(IPAddress address)
        {
            var addressRef = address;
            if (addressRef == null)
                throw new ArgumentNullException("address");

            var bs = this.bindings.GetBindings(address);
            if (bs.Count == 0)
                throw new InvalidOperationException("Address is not bound.");

            this.Unbind(bs);
        }

        /// <summary>
        /// Removes all modules bound to a port and all interfaces.
        /// </summary>
        /// <param name="port">The port number to remove bindings for.</param>
        public void Unbind(int port)
        {
            // Valid ports are 1 through 65535: 0 fails the first test and 65536 the second.
            if (port <= IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
                throw ExceptionHelper.CreateArgumentException("port", port, "Invalid port.");

            var bs = this.bindings.GetBindings(port);
            if (bs.Count == 0)
                throw new InvalidOperationException("Port is not bound.");

            this.Unbind(bs);
        }

        /// <summary>
        /// Unbinds all current bindings from the server.
        /// </summary>
        public void Unbind()
        {
            var bs = this.bindings.GetAllBindings();
            if (bs.Count > 0)
                this.Unbind(bs);
        }

        /// <summary>
        /// Removes each binding's module from its endpoint's host. When a host has no modules left,
        /// its socket is removed from sockets and, together with the host, queued for teardown. The
        /// teardown runs after lockRoot is released, so other calls that take lockRoot are not
        /// blocked while sockets close and hosts shut down.
        /// </summary>
        private void Unbind(BindingCollection bindings)
        {
            var destroySockets = new List<ServerSocket>();
            var destroyHosts = new List<ServerModuleHost>();
            lock (this.lockRoot)
            {
                this.CheckDisposed();

                foreach (Binding b in bindings)
                {
                    // Bindings are looked up in sockets by IPEndPoint, so an endpoint of any other
                    // type cannot be matched.
                    IPEndPoint endPoint = b.EndPoint as IPEndPoint;
                    if (endPoint == null)
                        throw new InvalidOperationException("Unsupported endpoint.");

                    ServerSocket socket;
                    if (!this.sockets.TryGetValue(endPoint, out socket))
                        throw new InvalidOperationException("Binding not found.");
                    ServerModuleHost host = socket.CallerContext as ServerModuleHost;
                    if (host == null)
                        throw new InvalidOperationException("Unsupported host.");
                    if (!host.Remove(b.Module))
                        throw new InvalidOperationException("Module not found.");
                    if (!this.bindings.Remove(b))
                        throw new InvalidOperationException("Unable to remove binding.");

                    // clean up if this was the last module bound to this endpoint
                    if (!host.HasModules)
                    {
                        // The socket leaves the dictionary while the lock is held, so a Bind to
                        // the same endpoint afterwards creates a new socket and host.
                        this.sockets.Remove(endPoint);
                        destroySockets.Add(socket);
                        destroyHosts.Add(host);
                    }
                }
            }

            // kill bound sockets that have been removed from the list of bindings
            foreach (var socket in destroySockets)
                this.EnsureDestroyed(socket);

            // remove the associated hosts used to co-bind modules
            foreach (var host in destroyHosts)
            {
                // Each emptied host is closed before it is dropped from hosts.
                host.HandleServerClose();
                this.OnHostRemoved(host);
            }
        }

        /// <summary>
        /// Returns a copy of the hosts made under the hosts lock, leaving out null entries, so
        /// callers can iterate it while hosts are added or removed.
        /// </summary>
        internal IEnumerable<ServerModuleHost> LockHosts()
        {
            var hosts = new List<ServerModuleHost>();
            lock (this.hosts)
            {
                foreach (var host in this.hosts)
                {
                    if (host != null)
                        hosts.Add(host);
                }
            }
            return hosts;
        }

        /// <summary>
        /// An iterator, so the host snapshot is taken when enumeration starts, not when this is
        /// called. Sessions from each host's active list are yielded unless their State is Closed.
        /// </summary>
        internal IEnumerable<ServerSession> LockSessions()
        {
            foreach (var module in this.LockHosts())
            {
                foreach (var session in module.GetActiveSessions())
                {
                    if (session.State != SessionState.Closed)
                    {
                        yield return session;
                    }
                }
            }
        }
    }
}
