using System;
using System.IO;
using System.Text;
using Rebex.Net.Servers.Core;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Settings of a <see cref="FileServer"/>: the general server settings plus the SSH, SFTP,
    /// shell and file system settings.
    /// </summary>
    public class FileServerSettings : ServerSettings
    {
        private readonly FileServer server;

        private SshParameters sshParameters;
        private DiffieHellmanParametersCache diffieHellmanParametersCache;

        private bool enableEventsForFailedTransfers;
        private bool enableReverseTunneling;

        private string shellName;
        private string shellHostName;
        private string shellSystemType;
        private string shellSystemVersion;
        private string shellWelcomeMessage;
        private bool forceShellWelcomeMessage;
        private string shellPrompt;

        private bool useNativeFilesystem;
        private FileShare fileShareMode;
        private Encoding filesystemEncoding;
        private Encoding sftpEncoding;
        private Encoding shellEncoding;

        private bool showHiddenItems;
        private bool getItemInfoRequiresListPermission;

        private int sftpMinVersion;
        private int sftpMaxVersion;
        private bool acceptWindowsPaths;
        private int readBufferSize;
        private int writeBufferSize;
        private int maxOpenHandles;

        private bool acceptAnyPublicKey;

        internal FileServerSettings(FileServer server)
        {
            this.server = server;
            this.sshParameters = new SshParameters();
            this.diffieHellmanParametersCache = new DiffieHellmanParametersCache();
            this.fileShareMode = FileShare.Read;
            this.filesystemEncoding = Encoding.UTF8;
            this.sftpEncoding = Encoding.UTF8;
            this.shellEncoding = Encoding.UTF8;
            this.showHiddenItems = true;
            this.sftpMinVersion = 3;
            this.sftpMaxVersion = 4;
            // 512 KB, the buffer size the SFTP subsystem recommends.
            this.readBufferSize = 524288;
            this.writeBufferSize = 524288;
            this.maxOpenHandles = 512;
        }

        /// <summary>
        /// Gets or sets the SSH parameters (algorithms) of the server. A change applies to the
        /// hosts at once and to the sessions accepted afterwards.
        /// </summary>
        public SshParameters SshParameters
        {
            get { return this.sshParameters; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.sshParameters = value;
                this.server.UpdateSubsystemSettings();
            }
        }

        /// <summary>
        /// Gets or sets the cache of Diffie-Hellman groups used by group-exchange key exchange.
        /// </summary>
        public DiffieHellmanParametersCache DiffieHellmanParametersCache
        {
            get { return this.diffieHellmanParametersCache; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.diffieHellmanParametersCache = value;
                this.server.UpdateSubsystemSettings();
            }
        }

        /// <summary>
        /// Gets or sets whether FileDownloaded and FileUploaded are raised for failed transfers too.
        /// </summary>
        public bool EnableEventsForFailedTransfers
        {
            get { return this.enableEventsForFailedTransfers; }
            set { this.enableEventsForFailedTransfers = value; }
        }

        /// <summary>
        /// Gets or sets whether clients may ask the server to listen for connections on their
        /// behalf (remote port forwarding).
        /// </summary>
        public bool EnableReverseTunneling
        {
            get { return this.enableReverseTunneling; }
            set { this.enableReverseTunneling = value; }
        }

        /// <summary>
        /// Gets or sets the shell name; null means the shell's own name.
        /// </summary>
        public string ShellName
        {
            get { return this.shellName; }
            set { this.shellName = value; }
        }

        /// <summary>
        /// Gets or sets the host name the shell shows; null means the machine's host name.
        /// </summary>
        public string ShellHostName
        {
            get { return this.shellHostName; }
            set { this.shellHostName = value; }
        }

        /// <summary>
        /// Gets or sets the system type the shell reports.
        /// </summary>
        public string ShellSystemType
        {
            get { return this.shellSystemType; }
            set { this.shellSystemType = value; }
        }

        /// <summary>
        /// Gets or sets the system version the shell reports; null means the server's version.
        /// </summary>
        public string ShellSystemVersion
        {
            get { return this.shellSystemVersion; }
            set { this.shellSystemVersion = value; }
        }

        /// <summary>
        /// Gets or sets the welcome message of interactive shells; null means the shell's own.
        /// </summary>
        public string ShellWelcomeMessage
        {
            get { return this.shellWelcomeMessage; }
            set { this.shellWelcomeMessage = value; }
        }

        /// <summary>
        /// Gets or sets whether the welcome message is shown to non-interactive shells as well.
        /// </summary>
        public bool ForceShellWelcomeMessage
        {
            get { return this.forceShellWelcomeMessage; }
            set { this.forceShellWelcomeMessage = value; }
        }

        /// <summary>
        /// Gets or sets the shell prompt ({USERNAME}, {HOSTNAME} and {CURRENTPATH} are replaced);
        /// null means the shell's own.
        /// </summary>
        public string ShellPrompt
        {
            get { return this.shellPrompt; }
            set { this.shellPrompt = value; }
        }

        /// <summary>
        /// Gets or sets whether the native Windows file system is used on Windows.
        /// </summary>
        public bool UseNativeFilesystem
        {
            get { return this.useNativeFilesystem; }
            set { this.useNativeFilesystem = value; }
        }

        /// <summary>
        /// Gets or sets how files opened by the server are shared with other processes.
        /// </summary>
        public FileShare FileShareMode
        {
            get { return this.fileShareMode; }
            set { this.fileShareMode = value; }
        }

        /// <summary>
        /// Gets or sets the encoding of file names on the local file system.
        /// </summary>
        public Encoding FilesystemEncoding
        {
            get { return this.filesystemEncoding; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.filesystemEncoding = value;
            }
        }

        /// <summary>
        /// Gets or sets the encoding of file names in SFTP.
        /// </summary>
        public Encoding SftpEncoding
        {
            get { return this.sftpEncoding; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.sftpEncoding = value;
            }
        }

        /// <summary>
        /// Gets or sets the encoding of the shell and SCP.
        /// </summary>
        public Encoding ShellEncoding
        {
            get { return this.shellEncoding; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.shellEncoding = value;
            }
        }

        /// <summary>
        /// Gets or sets whether hidden items are listed.
        /// </summary>
        public bool ShowHiddenItems
        {
            get { return this.showHiddenItems; }
            set { this.showHiddenItems = value; }
        }

        /// <summary>
        /// Gets or sets whether reading an item's information needs the List permission in
        /// PathAccessAuthorization.
        /// </summary>
        public bool GetItemInfoRequiresListPermission
        {
            get { return this.getItemInfoRequiresListPermission; }
            set { this.getItemInfoRequiresListPermission = value; }
        }

        /// <summary>
        /// Gets or sets the lowest SFTP protocol version offered.
        /// </summary>
        public int SftpMinVersion
        {
            get { return this.sftpMinVersion; }
            set { this.sftpMinVersion = value; }
        }

        /// <summary>
        /// Gets or sets the highest SFTP protocol version offered.
        /// </summary>
        public int SftpMaxVersion
        {
            get { return this.sftpMaxVersion; }
            set { this.sftpMaxVersion = value; }
        }

        /// <summary>
        /// Gets or sets whether SFTP accepts paths with backslashes and drive letters.
        /// </summary>
        public bool AcceptWindowsPaths
        {
            get { return this.acceptWindowsPaths; }
            set { this.acceptWindowsPaths = value; }
        }

        /// <summary>
        /// Gets or sets the buffer size for reading files.
        /// </summary>
        public int ReadBufferSize
        {
            get { return this.readBufferSize; }
            set { this.readBufferSize = value; }
        }

        /// <summary>
        /// Gets or sets the buffer size for writing files.
        /// </summary>
        public int WriteBufferSize
        {
            get { return this.writeBufferSize; }
            set { this.writeBufferSize = value; }
        }

        /// <summary>
        /// Gets or sets how many handles one SFTP session may keep open.
        /// </summary>
        public int MaxOpenHandles
        {
            get { return this.maxOpenHandles; }
            set { this.maxOpenHandles = value; }
        }

        /// <summary>
        /// Whether any public key offered without a signature is accepted at the query step; the
        /// signature step still checks it.
        /// </summary>
        internal bool ptnxr
        {
            get { return this.acceptAnyPublicKey; }
            set { this.acceptAnyPublicKey = value; }
        }
    }
}
