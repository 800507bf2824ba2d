#pragma warning disable 1591, 1570
#pragma warning disable 6586 
#pragma warning disable 6596

namespace Rebex.Net.Servers.Core
{
    using System;
    using Rebex;
    using Rebex.Net;
    using Rebex.Net.Servers.Internal;
    using jalleza;

    /// <summary>
    /// Implements the SSH shell service.
    /// </summary>
    internal class ShellModule : SshSubsystemModule
    {
        private readonly string shellProcessTypeName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellModule"/> class.
        /// </summary>
        public ShellModule()
            : base("SSH", "shell", FileServerProtocol.Shell)
        {
            // A null type name is passed on to ShellProcess, which selects the default process
            // type there.
            this.shellProcessTypeName = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellModule"/> class using the specified
        /// shell process type.
        /// </summary>
        /// <param name="name">
        /// The name of the type implementing the shell process.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is not valid.</exception>
        protected ShellModule(string name)
            : base("SSH", "shell", FileServerProtocol.Shell)
        {
            this.shellProcessTypeName = CheckShellProcessTypeName(name);
        }

        private static string CheckShellProcessTypeName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // Null is handled above, so this check only rejects the empty string.
            if (StringUtil.IsNullOrEmpty(name))
                throw new ArgumentException("Invalid argument.");
            
            return name;
        }

        internal ShellModule(string name, string subsystemName, FileServerProtocol protocol) 
            : base(name, subsystemName, protocol) { }

        internal override ISubsystem CreateShell(dhctl args, out string errorText)
        {
            errorText = null;
            ShellType type = SshSubsystemModule.GetShellType(args);
            return new ShellProcess(args, type, this.shellProcessTypeName);
        }
    }
}
