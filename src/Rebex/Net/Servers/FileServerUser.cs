namespace Rebex.Net.Servers
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Rebex.IO.FileSystem;
    using Rebex.Internal;
    using jalleza;

    /// <summary>
    /// Represents a <see cref="FileServer"/> user.
    /// </summary>
    public class FileServerUser : ServerUser, IUserOptions
    {
        // localized filesystem
        private IPathFileSystem localFileSystem;
        private string localVirtualRootPath;

        // shell level
        private string currentVirtualPath;
        private ShellType shellType;

        // impersonation wrapper
        private Func<Func<object>, object> customPathFunc;

        // support relative virtual paths
        private bool skipVirtualRootPathCheck;

        // MFA support
        private Func<Func<string, bool?>> getMfaProviderFunc;
        private IDictionary<string, object> mfaOptions;

        // VFS options
        private const string CustomPathFuncOptionName = "RunImpersonatedFunc";
        private const string SkipVirtualRootPathCheckOptionName = "SkipVirtualRootPathCheck";
        private const string GetMfaProviderFuncOptionName = "GetMfaProviderFunc";
        private const string MfaOptionsOptionName = "MfaOptions";

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username and password.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> or <paramref name="password"/> is <see langword="null"/>.</exception>
        public FileServerUser(string userName, string password)
            : this(userName, password, (string)null, null, ShellType.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password and virtual root path.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="virtualRootPath">The <see cref="ILocalFileSystem" /> path this users can access.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> or <paramref name="password"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        public FileServerUser(string userName, string password, string virtualRootPath)
            : this(userName, password, virtualRootPath, null, ShellType.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password and custom <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="provider">The source <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>.</param>
        /// <param name="virtualRootPath">The <see cref="Rebex.IO.FileSystem.FileSystemProvider"/> path this users can access.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/>, <paramref name="password"/> or <paramref name="provider" /> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        public FileServerUser(string userName, string password, FileSystemProvider provider, string virtualRootPath)
            : this(userName, password, provider, virtualRootPath, null, ShellType.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password and shell type.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="shellType">The type of shell this users can obtain.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> or <paramref name="password"/> is <see langword="null"/>.</exception>
        public FileServerUser(string userName, string password, ShellType shellType)
            : this(userName, password, (string)null, null, shellType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password, virtual root path and shell type.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="virtualRootPath">The <see cref="ILocalFileSystem" /> path this users can access.</param>
        /// <param name="shellType">The type of shell this users can obtain.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> or <paramref name="password"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        public FileServerUser(string userName, string password, string virtualRootPath, ShellType shellType)
            : this(userName, password, virtualRootPath, null, shellType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password, custom <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>, virtual root path and shell type.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="provider">The source <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>.</param>
        /// <param name="virtualRootPath">The <see cref="Rebex.IO.FileSystem.FileSystemProvider"/> path this users can access.</param>
        /// <param name="shellType">The type of shell this users can obtain.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/>, <paramref name="password"/> or <paramref name="provider" /> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        public FileServerUser(string userName, string password, FileSystemProvider provider, string virtualRootPath, ShellType shellType)
            : this(userName, password, provider, virtualRootPath, null, shellType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password, virtual root path and initial virtual path.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="virtualRootPath">The <see cref="ILocalFileSystem" /> path this users can access.</param>
        /// <param name="initialVirtualPath">The initial current virtual path for this user.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> or <paramref name="password"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        public FileServerUser(string userName, string password, string virtualRootPath, string initialVirtualPath)
            : this(userName, password, null, virtualRootPath, initialVirtualPath, ShellType.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password, custom <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>, virtual root path and initial virtual path.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="provider">The source <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>.</param>
        /// <param name="virtualRootPath">The <see cref="Rebex.IO.FileSystem.FileSystemProvider"/> path this users can access.</param>
        /// <param name="initialVirtualPath">The initial current virtual path for this user.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/>, <paramref name="password"/> or <paramref name="provider" /> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        public FileServerUser(string userName, string password, FileSystemProvider provider, string virtualRootPath, string initialVirtualPath)
            : this(userName, password, provider, virtualRootPath, initialVirtualPath, ShellType.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password and virtual root path and initial virtual path and shell type.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="virtualRootPath">The <see cref="ILocalFileSystem" /> path this users can access.</param>
        /// <param name="initialVirtualPath">The initial current virtual path for this user.</param>
        /// <param name="shellType">The type of shell this users can obtain.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> or <paramref name="password"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        internal FileServerUser(string userName, string password, string virtualRootPath, string initialVirtualPath, ShellType shellType)
            : this(userName, password, null, virtualRootPath, initialVirtualPath, shellType)
        {
        }

        private readonly object syncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="FileServerUser"/> class,
        /// specifies a username, password, custom <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>, virtual root path and initial virtual path and shell type.
        /// </summary>
        /// <param name="userName">The username to be authenticated.</param>
        /// <param name="password">The password to be authenticated.</param>
        /// <param name="provider">The source <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>.</param>
        /// <param name="virtualRootPath">The <see cref="Rebex.IO.FileSystem.FileSystemProvider"/> path this users can access.</param>
        /// <param name="initialVirtualPath">The initial current virtual path for this user.</param>
        /// <param name="shellType">The type of shell this users can obtain.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/>, <paramref name="password"/> or <paramref name="provider" /> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="virtualRootPath"/> is not an absolute path or does not exist.</exception>
        internal FileServerUser(string userName, string password, FileSystemProvider provider, string virtualRootPath, string initialVirtualPath, ShellType shellType)
            : base(userName, password)
        {
            // With neither a provider nor a virtual root path, SetFileSystem is not called at all,
            // so both the file system and the root stay null. The ShellType property then reports
            // Empty and GetFileSystem returns null, which means a user built this way gets no file
            // access. A provider without a root path gives the provider's root.
            if (virtualRootPath != null || provider != null)
            {
                this.SetFileSystem(provider, virtualRootPath);

                // Backslashes become forward slashes and a leading "/" is added, so "data\in" is
                // stored as "/data/in". The initial path is kept only when a file system is
                // given; otherwise currentVirtualPath stays null and GetHomeDirectory reports
                // "/".
                this.currentVirtualPath = string.IsNullOrEmpty(initialVirtualPath) ? "/" : initialVirtualPath.Replace("\\", "/");
                if (!this.currentVirtualPath.StartsWith("/"))
                    this.currentVirtualPath = "/" + this.currentVirtualPath;
            }

            // Only Default, Scp and Empty are accepted. Any other value, including an undefined
            // enum number cast to ShellType, throws here after the file system has already been
            // assigned.
            switch (shellType)
            {
                case ShellType.Default:
                case ShellType.Scp:
                case ShellType.Empty:
                    this.shellType = shellType;
                    break;
                default:
                    throw ExceptionHelper.CreateArgumentException("shellType", shellType, "Unsupported shell type.");
            }
        }

        private FileServerUser(ServerUser serverUser)
            : base(serverUser)
        {
        }

        /// <summary>
        /// An existing FileServerUser is returned as the same instance, so options already set on
        /// it are kept. Any other ServerUser is wrapped by the copy constructor, which has no file
        /// system, so its ShellType is Empty.
        /// </summary>
        internal static FileServerUser FromServerUser(ServerUser source)
        {
            return source as FileServerUser ?? new FileServerUser(source);
        }

        /// <summary>
        /// Null passes through unchanged. Any other path must be rooted and must name an existing
        /// directory once made full, and the value returned is the output of Path.GetFullPath.
        /// </summary>
        private static string ValidateAndNormalizePath(string path)
        {
            if (path == null)
                return null;

            if (!Path.IsPathRooted(path))
                throw new ArgumentException("Full path required.");

            // validate UNC
            if (path.StartsWith(@"\\"))
            {
                // no server name
                var p = path.IndexOf(@"\", 2);
                if ((p < 0) || (p == (path.Length - 1)))
                    throw new ArgumentException("Invalid UNC path.", "virtualRootPath");
            }
            // GetFullPath resolves segments such as "..", so the existence check and the stored
            // root both use the resolved form rather than the text the caller passed in.
            path = Path.GetFullPath(path);

            if (!Directory.Exists(path))
                throw new ArgumentException("Existing path required.", "virtualRootPath");
            return path;
        }

        /// <summary>
        /// Sets the <see cref="Rebex.IO.FileSystem.FileSystemProvider"/> and virtual root path.
        /// </summary>
        /// <param name="provider">The source <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>.</param>
        /// <param name="virtualRootPath">The <see cref="Rebex.IO.FileSystem.FileSystemProvider"/> path this users can access.</param>
        /// <remarks>
        /// <para>
        /// If you pass <see langword="null" /> for <paramref name="provider" /> local file system will be used.
        /// If <paramref name="virtualRootPath" /> is not specified (ie. is <see langword="null" /> or an
        /// empty string), the user will have access to the entire file system.
        /// </para>
        /// </remarks>
        public void SetFileSystem(FileSystemProvider provider, string virtualRootPath = null)
        {
            // localFs stays null on the local-disk branch. GetFileSystem treats a null file system
            // as meaning the server's own file system should be used under the given root.
            IPathFileSystem localFs = null;
            if (provider == null)
            {
                if (virtualRootPath == null)
                    throw new ArgumentException("Either the provider or the virtual root path must be non-null.", "provider");

                // For the local disk, an empty string reaches ValidateAndNormalizePath and is not
                // rooted, so it throws. The remark that an empty root grants the whole file system
                // therefore holds only in the provider branch.
                virtualRootPath = ValidateAndNormalizePath(virtualRootPath);
            }
            else
            {
                // if virtual root path is missing, use the root.
                virtualRootPath = virtualRootPath ?? "/";

                var baseFs = provider.GetService<IBaseFileSystem>();
                var asyncFs = provider.GetService<IAsyncFileSystem>();

                // The provider must expose both services. If either one is missing, localFs stays
                // null and the InvalidOperationException below is thrown, even though the path
                // check was skipped.
                if (baseFs != null && asyncFs != null)
                {
                    // SkipVirtualRootPathCheck has to be set through IUserOptions before this call
                    // to take effect. The constructors call SetFileSystem at once, so the option
                    // only matters when SetFileSystem is called again later.
                    if (this.skipVirtualRootPathCheck == false)
                    {
                        // The path is qualified with the file system's Id in the form "Id:path",
                        // so that the existence check goes to this provider.
                        var fullPath = new VfsPath(baseFs.Id + ":" + virtualRootPath);
                        if (!baseFs.DirectoryExists(fullPath))
                            throw new ArgumentException("Existing path required.", "virtualRootPath");
                    }

                    localFs = asyncFs.FileSystem;
                }

                if (localFs == null)
                    throw new InvalidOperationException("The specified file system provider does not support the required API.");
            }

            // Both fields are swapped under a single lock, so GetFileSystem never sees a file
            // system from one call paired with a root from another.
            lock (this.syncRoot)
            {
                this.localFileSystem = localFs;
                this.localVirtualRootPath = virtualRootPath;
            }
        }

        /// <summary>
        /// Returns <see cref="ILocalFileSystem"/> associated with this user.
        /// </summary>
        internal IPathFileSystem GetFileSystem(FileServer server, ServerSession session, dhctl context)
        {
            // Both fields are copied under the lock, and the copies are used from then on. A
            // SetFileSystem call made while this method is running therefore affects only later
            // sessions.
            IPathFileSystem fileSystem;
            string rootPath;
            lock (this.syncRoot)
            {
                fileSystem = this.localFileSystem;
                rootPath = this.localVirtualRootPath;
            }

            // no virtual root path => no file system
            if (rootPath == null)
                return null;

            // fall back to the server's file system
            if (fileSystem == null)
            {
                fileSystem = server.GetFileSystem();
                if (fileSystem == null)
                    return null;
            }

            // The field is read once into a local, so a concurrent SetOption cannot change the
            // function between the null test and the wrapping.
            var func = this.customPathFunc;
            if (func != null)
                fileSystem = new cnaji(fileSystem, func);

            // A new wrapper is built for each call, bound to this session and context, while the
            // underlying file system object is shared between calls.
            return new AuthorizingFileSystem(server, session, fileSystem, rootPath, this, context);
        }

        object IUserOptions.GetOption(string optionName)
        {
            switch (optionName)
            {
                case CustomPathFuncOptionName:
                    return this.customPathFunc;

                case SkipVirtualRootPathCheckOptionName:
                    return this.skipVirtualRootPathCheck;

                case GetMfaProviderFuncOptionName:
                    return this.getMfaProviderFunc;

                case MfaOptionsOptionName:
                    return this.mfaOptions;

                default:
                    throw new InvalidOperationException("Unsupported option.");
            }
        }

        void IUserOptions.SetOption(string optionName, object value)
        {
            switch (optionName)
            {
                case CustomPathFuncOptionName:
                    if (value == null)
                    {
                        this.customPathFunc = null;
                    }
                    else
                    {
                        var func = value as Func<Func<object>, object>;
                        if (func == null)
                            throw new ArgumentException("Invalid argument.", "value");

                        this.customPathFunc = func;
                    }
                    break;

                case SkipVirtualRootPathCheckOptionName:
                    // Any value that is not a boxed bool, null included, turns the check back on
                    // instead of throwing.
                    this.skipVirtualRootPathCheck = (value is bool) && (bool)value;
                    break;

                case GetMfaProviderFuncOptionName:
                    if (value == null)
                    {
                        this.getMfaProviderFunc = null;
                    }
                    else
                    {
                        var mfaFunc = value as Func<Func<string, bool?>>;
                        if (mfaFunc == null)
                            throw new ArgumentException("Invalid argument.", "value");

                        this.getMfaProviderFunc = mfaFunc;
                    }
                    break;

                case MfaOptionsOptionName:
                    // Unlike the two function options, null is not accepted here and throws, so
                    // once MFA options have been set they cannot be cleared through this option.
                    var d = value as IDictionary<string, object>;
                    if (d == null)
                        throw new ArgumentException("Invalid argument.", "value");

                    this.mfaOptions = d;
                    break;

                default:
                    throw new InvalidOperationException("Unsupported option.");
            }
        }

        internal Func<Func<string, bool?>> shqpk
        {
            get { return this.getMfaProviderFunc; }
        }

        internal IDictionary<string, object> himds
        {
            get { return this.mfaOptions; }
        }

        internal string GetHomeDirectory()
        {
            // A null current path is reported as the virtual root "/".
            return this.currentVirtualPath ?? "/";
        }

        internal ShellType ShellType
        {
            get
            {
                // With no root path, the user gets no file system and therefore only the empty
                // shell, whatever type was requested. This field is read without the lock.
                if (this.localVirtualRootPath == null)
                    return ShellType.Empty;

                var result = this.shellType;
                // Default is resolved to Scp at the point of reading, so the stored value can
                // still be told apart from an explicit Scp.
                if (result == ShellType.Default)
                    result = ShellType.Scp;

                return result;
            }
        }
    }
}
