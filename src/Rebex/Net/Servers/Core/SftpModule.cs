#pragma warning disable 1591, 1570
#pragma warning disable 6586 
#pragma warning disable 6596

namespace Rebex.Net.Servers.Core
{
    using Rebex.Net.Servers.Internal;
    using jalleza;

    /// <summary>
    /// Implements the SFTP protocol (Secure File Transfer Protocol).
    /// </summary>
    internal class SftpModule : SshSubsystemModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SftpModule"/> class.
        /// </summary>
        public SftpModule()
            : base("SFTP", "sftp", FileServerProtocol.Sftp)
        { }

        internal override ISubsystem CreateShell(dhctl args, out string errorText)
        {
            errorText = null;
            // A null file system returns null with a null errorText, so callers report a generic
            // failure.
            var fileSystem = args.qwsrf();
            if (fileSystem == null)
                return null;

            // The virtual root must resolve, otherwise SFTP sessions would have no starting
            // directory.
            if (fileSystem.ywyuo("/") == null)
            {
                errorText = "Virtual root directory does not exist.";
                return null;
            }

            return new SftpSubsystem(args, fileSystem);
        }
    }
}
