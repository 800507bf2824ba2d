#pragma warning disable 1591, 1570

namespace Rebex.Net.Servers.Core
{
    using System;
    using System.IO;
    using System.ComponentModel;
    using Rebex.Net.Servers.Internal;
    using jalleza;

    /// <summary>
    /// Provides a base class for FileServer subsystems.
    /// </summary>
    /// <seealso cref="FileServer" />
    internal abstract class SshSubsystemModule : ServerModule
    {
        public string SubsystemName { get; private set; }
        public FileServerProtocol Protocol { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SshSubsystemModule"/> class.
        /// </summary>
        /// <param name="name">The module name.</param>
        /// <param name="subsystemName">The name of the SSH subsystem used.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="name"/> is null.</exception>
        public SshSubsystemModule(string name, string subsystemName)
            : this(name, subsystemName, default(FileServerProtocol))
        { }

        /// <summary>
        /// The public two-argument constructor passes the default FileServerProtocol value.
        /// </summary>
        internal SshSubsystemModule(string name, string subsystemName, FileServerProtocol protocol)
            : base(name)
        {
            this.SubsystemName = subsystemName;
            this.Protocol = protocol;
        }

        /// <summary>
        /// Returns the default port for this module.
        /// </summary>
        public override int GetDefaultPort()
        {
            // 22 is the standard SSH port, shared by every subsystem module.
            return 22;
        }

        internal abstract ISubsystem CreateShell(dhctl args, out string errorText);

        internal static ShellType GetShellType(dhctl args)
        {
            // A user that is not a FileServerUser gets ShellType.Empty instead of an exception.
            FileServerUser user = args.bzltb as FileServerUser;
            if (user == null)
                return ShellType.Empty;
            
            return user.ShellType;
        }

        /// <summary>
        /// Creates a host for this module.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <returns>The newly created host.</returns>
        protected internal sealed override ServerModuleHost CreateHost(Server server)
        {
            // Sealed, so every subsystem module is served by an SshServerModuleHost.
            return new SshServerModuleHost(server);
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public Stream GetSubsystem(FileServer server, FileServerUser user, string argument = null, string clientSoftwareIdentifier = null)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Without a server, a new FileServer is created so that the shell still has one to
            // query.
            if (server == null)
                server = new FileServer();

            // No host or session is passed, because the subsystem runs over an in-memory stream
            // instead of a network channel.
            var args = new ShellArguments(server, this, null, null, user);

            string errorText;
            ISubsystem shell = CreateShell(args, out errorText);
            // The error text is appended only when CreateShell supplied one.
            if (shell == null)
                throw new InvalidOperationException("Unable to create subsystem." + (errorText == null ? "" : " " + errorText));

            var stream = new TunneledStream(shell, clientSoftwareIdentifier);
            // The subsystem is initialized with the stream as its channel, then started, before the
            // stream is returned.
            shell.pyugy(stream, argument);
            shell.igfio();
            return stream;
        }
    }
}
