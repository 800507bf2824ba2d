using System;
using System.Net;
using System.Text;
using Rebex.Internal;
using Rebex.Net.Servers.Core;
using jalleza;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Represents an SFTP, SCP, SSH shell and *nix shell server.
    /// </summary>
    public class FileServer : Core.Server
    {
        private readonly FileServerSettings settings;
        private readonly FileServerUserCollection users;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public FileServer()
        {
            // Platform initialization runs before the settings object and users are created.
            Platform.Initialize();
            settings = new FileServerSettings(this);
            // The same settings instance is handed to the base class, so both views stay in step.
            base.Settings = settings;
            // The user collection wraps the server's user dictionary, so users added here are the
            // ones the default authentication looks up.
            users = new FileServerUserCollection(UsersInternal);
        }

        /// <summary>
        /// Gets the collection of server settings.
        /// </summary>
        public new FileServerSettings Settings
        {
            get { return settings; }
        }

        /// <summary>
        /// Gets the collection of users.
        /// </summary>
        public FileServerUserCollection Users
        {
            get { return users; }
        }

        /// <summary>
        /// Creates a server module by an FSP protocol identifier.
        /// </summary>
        /// <param name="protocol">FSP protocol.</param>
        /// <returns>Server module.</returns>
        private static ServerModule CreateModule(FileServerProtocol protocol)
        {
            switch (protocol)
            {
                case FileServerProtocol.Sftp:
                    return new SftpModule();
                case FileServerProtocol.Scp:
                    return new ScpModule();
                case FileServerProtocol.Shell:
                    return new ShellModule();
                case FileServerProtocol.Tunneling:
                    return new TunnelingModule();
                default:
                    // Protocol values outside the four handled here throw instead of returning a
                    // null module.
                    throw ExceptionHelper.CreateArgumentException("module", protocol, "Invalid module.");
            }
        }

        /// <summary>
        /// Creates a new module host for the server and activates the specified module types.
        /// </summary>
        /// <param name="modules">Modules to bind to the new host instance.</param>
        /// <returns>Module host instance.</returns>
        protected ServerModuleHost CreateModuleHost(params FileServerProtocol[] modules)
        {
            // A null array throws with an "empty" message. An empty array passes and gives a host
            // with no modules.
            if (modules == null)
            {
                throw new ArgumentException("Collection cannot be empty.");
            }

            var host = new SshServerModuleHost(this);
            // The host is configured before any modules are added, so the modules see the SSH
            // parameters from the start.
            ConfigureModuleHost(host);
            foreach (var module in modules)
            {
                var instance = CreateModule(module);
                host.Add(instance);
            }

            // The delegate captures this host, so Subsystems_Changed always receives the host that
            // raised the event.
            host.SubsystemsChanged += delegate
            {
                Subsystems_Changed(host);
            };

            return host;
        }

        /// <summary>
        /// Creates a new module host with a subsystem on the server and starts listening on port 22.
        /// </summary>
        /// <param name="module">Protocol to use on the port.</param>
        public void Bind(FileServerProtocol module)
        {
            Bind(CreateModule(module));
        }

        /// <summary>
        /// Creates a new module host with a subsystem on the server and starts listening on the port parameter.
        /// </summary>
        /// <param name="port">Port to listen on.</param>
        /// <param name="module">Protocol to use on the port.</param>
        public void Bind(int port, FileServerProtocol module)
        {
            Bind(port, CreateModule(module));
        }

        /// <summary>
        /// Creates a new module host with a subsystem on the server and starts listening on the EndPoint parameter.
        /// </summary>
        /// <param name="endPoint">The address and port to listen on.</param>
        /// <param name="module">Protocol to use on the first port/address.</param>
        public void Bind(IPEndPoint endPoint, FileServerProtocol module)
        {
            Bind(endPoint, CreateModule(module));
        }

        internal override void ConfigureModuleHost(ServerModuleHost host)
        {
            base.ConfigureModuleHost(host);

            var sshHost = host as SshServerModuleHost;
            // Hosts that are not SSH hosts get only the base configuration.
            if (sshHost == null)
                return;

            sshHost.SshParameters = settings.SshParameters;
            sshHost.DiffieHellmanParametersCache = settings.DiffieHellmanParametersCache;
        }

        /// <summary>
        /// A host whose modules changed gets the current SSH parameters again.
        /// </summary>
        private void Subsystems_Changed(ServerModuleHost host)
        {
            ConfigureModuleHost(host);
        }

        /// <summary>
        /// Occurs after a file or directory is downloaded to the client.
        /// </summary>
        public event EventHandler<FileTransferredEventArgs> FileDownloaded;

        internal virtual void tjowl(ServerSession session, FileServerUser user, hvtlm path, long size, bool success)
        {
            // Failed transfers raise no event unless EnableEventsForFailedTransfers is set.
            // Successful transfers are always reported.
            if (!settings.EnableEventsForFailedTransfers && !success)
                return;

            // The delegate is copied to a local, so a handler removed meanwhile cannot make the
            // null check and the call disagree.
            var eh = FileDownloaded;
            if (eh == null)
                return;

            var ea = new FileTransferredEventArgs(session, user, path, size, !success);

            // Handlers run inside the session's execution context.
            using (session.EnterExecutionContext())
            {
                try
                {
                    eh(this, ea);
                }
                catch (Exception ex)
                {
                    // An exception from a handler is passed on and swallowed, so it cannot break
                    // the transfer.
                    OnCustomEventHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Occurs after an item is uploaded to the server.
        /// </summary>
        public event EventHandler<FileTransferredEventArgs> FileUploaded;

        /// <summary>
        /// Works like OnFileDownloaded, but raises FileUploaded.
        /// </summary>
        internal virtual void ndjvt(ServerSession session, FileServerUser user, hvtlm path, long size, bool success)
        {
            if (!settings.EnableEventsForFailedTransfers && !success)
                return;

            var eh = FileUploaded;
            if (eh == null)
                return;

            var ea = new FileTransferredEventArgs(session, user, path, size, !success);

            using (session.EnterExecutionContext())
            {
                try
                {
                    eh(this, ea);
                }
                catch (Exception ex)
                {
                    OnCustomEventHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Lets callers skip work whose only purpose is this event when no one is subscribed.
        /// </summary>
        internal bool upwav
        {
            get
            {
                return FileUploaded != null;
            }
        }

        /// <summary>
        /// Occurs before a user performs an operation at an item.
        /// Useful if you want to limit the display or manupulation with items based on the user permissions.
        /// </summary>
        public event EventHandler<PathAccessAuthorizationEventArgs> PathAccessAuthorization;

        internal virtual bool jvajk(ServerSession session, FileServerUser user, hvtlm path, FileSystemOperation operation, FileServerAction action)
        {
            var eh = PathAccessAuthorization;
            if (eh == null)
                return true;

            var ea = new PathAccessAuthorizationEventArgs(session, user, path, operation, action);

            using (session.EnterExecutionContext())
            {
                try
                {
                    eh(this, ea);
                }
                catch (Exception ex)
                {
                    OnCustomEventHandlerException(ex);
                    // If a handler throws, access is denied.
                    return false;
                }

                // The result is whatever IsAllowed holds after all subscribed handlers have run.
                return ea.IsAllowed;
            }
        }

        internal bool vmwyl
        {
            get
            {
                return PathAccessAuthorization != null;
            }
        }

        /// <summary>
        /// Occurs when a command is executed in the SSH shell session.
        /// </summary>
        public event EventHandler<ShellCommandEventArgs> ShellCommand;

        internal virtual bool RaiseShellCommand(ServerSession session, ShellCommandEventArgs ea)
        {
            var eh = ShellCommand;
            // Returns false only when there is no handler or the handler throws. Any handler that
            // returns normally counts as handled.
            if (eh == null)
                return false;

            using (session.EnterExecutionContext())
            {
                try
                {
                    eh(this, ea);
                }
                catch (Exception ex)
                {
                    OnCustomEventHandlerException(ex);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Occurs when the client requests a tunnel channel.
        /// The handler defines what exactly happens with the channel.
        /// </summary>
        public event EventHandler<TunnelRequestedEventArgs> TunnelRequested;

        internal bool mqoqi(ServerSession session, TunnelRequestedEventArgs ea)
        {
            var eh = TunnelRequested;
            // Unlike OnShellCommand, having no handler lets the tunnel request go ahead.
            if (eh == null)
                return true;

            using (session.EnterExecutionContext())
            {
                try
                {
                    eh(this, ea);
                }
                catch (Exception ex)
                {
                    OnCustomEventHandlerException(ex);
                    // If a handler throws, the tunnel request is refused.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Pushes the current SSH parameters and DH cache to the hosts that already exist, matching
        /// what ConfigureModuleHost gives new ones.
        /// </summary>
        internal void UpdateSubsystemSettings()
        {
            var sshParams = this.settings.SshParameters;
            var dictionaryCache = this.settings.DiffieHellmanParametersCache;

            foreach (var item in LockHosts())
            {
                var sshHost = item as SshServerModuleHost;
                if (sshHost != null)
                {
                    sshHost.SshParameters = sshParams;
                    sshHost.DiffieHellmanParametersCache = dictionaryCache;
                }
            }
        }

        internal string GetOptionValue(ShellParameter parameter)
        {
            switch (parameter)
            {
                case ShellParameter.AppName:
                    return settings.ShellName;
                case ShellParameter.AppHostName:
                    // A null setting falls back to the machine host name. An empty string is used
                    // as it is.
                    return settings.ShellHostName ?? HostInfo.GetHostName();
                case ShellParameter.AppSystemType:
                    return settings.ShellSystemType;
                case ShellParameter.AppSystemVersion:
                    // A null setting falls back to the assembly version of the runtime server
                    // type.
                    return settings.ShellSystemVersion ?? Platform.GetVersion(GetType()).ToString();
                case ShellParameter.AppWelcomeMessage:
                    return settings.ShellWelcomeMessage;
                case ShellParameter.ForceWelcomeMessage:
                    // The welcome message is returned only when it is forced. Otherwise an empty
                    // string is returned.
                    return settings.ForceShellWelcomeMessage ? settings.ShellWelcomeMessage : string.Empty;
                case ShellParameter.AppPrompt:
                    return settings.ShellPrompt;
                default:
                    // Any other parameter gives null, so callers must allow for it.
                    return null;
            }
        }

        internal IPathFileSystem GetFileSystem()
        {
            // The Windows file system is used only on the .NET runtime on Windows with
            // UseNativeFilesystem enabled. Every other combination uses the .NET file system.
            if (Platform.IsMono || Platform.IsUnix || !settings.UseNativeFilesystem)
            {
                return new DotNetVirtualFileSystem(settings.FileShareMode, settings.FilesystemEncoding);
            }
            else
            {
                return new WindowsVirtualFileSystem(settings.FileShareMode, settings.FilesystemEncoding);
            }
        }

        internal Encoding GetEncoding(ServerModule module)
        {
            SshSubsystemModule subsystemModule = module as SshSubsystemModule;

            // Modules that are not subsystem modules always use UTF-8.
            if (subsystemModule == null)
                return EncodingTools.UTF8;

            switch (subsystemModule.Protocol)
            {
                case FileServerProtocol.Sftp:
                    return settings.SftpEncoding;
                case FileServerProtocol.Scp:
                // SCP shares the shell encoding. There is no separate SCP setting.
                case FileServerProtocol.Shell:
                    return settings.ShellEncoding;
                default:
                    // Any other protocol, such as tunneling, uses ISO-8859-1.
                    return EncodingTools.GetEncoding("iso-8859-1");
            }
        }
    }
}
