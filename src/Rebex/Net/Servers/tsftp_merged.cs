/*
 * Provides the server's user collections and two IPathFileSystem implementations.
 * FileServerUserCollection funnels its Add overloads into ciylw, and ServerUserCollection adds
 * plain ServerUser objects. Both pass a shared ServerUser dictionary to Core.UserCollection. uemfx
 * reports only the root directory "/" and throws for everything else. cnaji runs each inner
 * file-system call through a supplied impersonation delegate. It wraps the directories it returns
 * in bhlrv, so later zvteo calls on them go through the same delegate.
 */
namespace Rebex.Net.Servers {
    public class FileServerUserCollection : Core.UserCollection<FileServerUser> {
        internal FileServerUserCollection(System.Collections.Generic.IDictionary<string, ServerUser> users)
            : base(users) {
        }
        /// <summary>
        /// The base collection holds ServerUser values, so each one is turned into a FileServerUser
        /// through FromServerUser when this typed collection hands it out.
        /// </summary>
        internal override FileServerUser ConvertUser(ServerUser user) {
            return FileServerUser.FromServerUser(user);
        }
        public FileServerUser Add(string userName, string password) {
            // The string casts make the nulls bind to the overload taking physicalRootPath and
            // initialVirtualPath rather than the one taking ShellType. The call then reaches ciylw
            // with both paths null and ShellType.Default.
            return this.Add(userName, password, (string)null, (string)null);
        }
        public FileServerUser Add(string userName, string password, string physicalRootPath) {
            return this.ciylw(userName, password, physicalRootPath, null, ShellType.Default);
        }
        public FileServerUser Add(string userName, string password, ShellType shellType) {
            return this.ciylw(userName, password, null, null, shellType);
        }
        public FileServerUser Add(string userName, string password, string physicalRootPath, ShellType shellType) {
            return this.ciylw(userName, password, physicalRootPath, null, shellType);
        }
        public FileServerUser Add(string userName, string password, string physicalRootPath, string initialVirtualPath) {
            return this.ciylw(userName, password, physicalRootPath, initialVirtualPath, ShellType.Default);
        }
        /// <summary>
        /// Every Add overload ends here, with omitted paths as null and an omitted shell type as
        /// ShellType.Default. The user is built first and then added through the base collection.
        /// The same instance is returned, so the caller can keep configuring it.
        /// </summary>
        internal FileServerUser ciylw(string userName, string password, string physicalRootPath, string initialVirtualPath, ShellType shellType) {
            FileServerUser user = new FileServerUser(userName, password, physicalRootPath, initialVirtualPath, shellType);
            this.Add(user);
            return user;
        }
    }
}

namespace jalleza {
    /// <summary>
    /// Only two members answer without throwing: ywyuo for the root path and gmlde.
    /// </summary>
    internal class uemfx : IPathFileSystem {
        private static System.Exception CreateUnsupportedException() {
            return new FileSystemOperationException(heexm.pqstm);
        }

        wrrok IPathFileSystem.fpkzo(string path, string argument) {
            throw CreateUnsupportedException();
        }
        IOpenFile IPathFileSystem.mfyoo(string path, FileOpenMode mode, zeopv options) {
            throw CreateUnsupportedException();
        }
        void IPathFileSystem.qfjex(string path) {
            throw CreateUnsupportedException();
        }
        void IPathFileSystem.xycau(string path) {
            throw CreateUnsupportedException();
        }
        void IPathFileSystem.wpuec(string path) {
            throw CreateUnsupportedException();
        }
        FileSystemItemInfo IPathFileSystem.ywyuo(string path) {
            // Only the exact string "/" matches, so other spellings of the root also throw. The
            // root is reported as a directory named "." with all other fields null.
            if (path == "/") {
                return new FileSystemItemInfo(
                    Rebex.IO.ItemType.Directory,
                    null,
                    ".",
                    null,
                    null,
                    null,
                    null
                );
            }

            throw CreateUnsupportedException();
        }

        void IPathFileSystem.krbyl(string path, FileSystemItemInfo item) {
            throw CreateUnsupportedException();
        }

        void IPathFileSystem.tgztt(string sourcePath, string targetPath) {
            throw CreateUnsupportedException();
        }
        void IPathFileSystem.jtpfq(string sourcePath, string targetPath) {
            throw CreateUnsupportedException();
        }
        PathHelper IPathFileSystem.gmlde() {
            // Passes '/' for all three character arguments and an empty character array.
            return new PathHelper(
                '/',
                '/',
                '/',
                true,
                false,
                new char[0],
                false
            );

        }
    }

    /// <summary>
    /// Wraps a directory from cnaji.fpkzo so that zvteo runs under the impersonation delegate.
    /// mubei is forwarded straight to the inner directory.
    /// </summary>
    internal class bhlrv : wrrok, FileSystemHandle {
        private readonly System.Func<System.Func<object>, object> impersonate;
        private readonly wrrok innerDirectory;

        /// <summary>
        /// Both arguments are required, and a null in either throws ArgumentNullException.
        /// </summary>
        public bhlrv(wrrok innerDirectory, System.Func<System.Func<object>, object> impersonateFunc) {
            if (innerDirectory == null) {
                throw new System.ArgumentNullException("innerDirectory");
            }
            if (impersonateFunc == null) {
                throw new System.ArgumentNullException("impersonateFunc");
            }

            this.innerDirectory = innerDirectory;
            this.impersonate = impersonateFunc;
        }

        public void mubei(bool value) {
            this.innerDirectory.mubei(value);
        }

        public void mpomr(FileSystemItemInfo item) {
        }
        public FileSystemItemInfo zvteo() {
            // The delegate only moves object values, so the result is cast back to
            // FileSystemItemInfo.
            return (FileSystemItemInfo)this.impersonate(() => this.innerDirectory.zvteo());
        }
    }

    /// <summary>
    /// Each IPathFileSystem member except gmlde forwards to inner inside runImpersonated. The inner
    /// operation therefore runs in whatever context that delegate sets up, and its exceptions pass
    /// back to the caller.
    /// </summary>
    internal class cnaji : IPathFileSystem {
        private readonly IPathFileSystem inner;
        private System.Func<System.Func<object>, object> runImpersonated;

        public cnaji(IPathFileSystem inner, System.Func<System.Func<object>, object> runImpersonatedFunc) {
            this.inner = inner;
            runImpersonated = runImpersonatedFunc;
        }

        /// <summary>
        /// The inner fpkzo runs impersonated. The directory it returns is wrapped with the same
        /// delegate so later calls on it keep that context.
        /// </summary>
        wrrok IPathFileSystem.fpkzo(string path, string argument) {
            return new bhlrv(
                (wrrok)runImpersonated(() => inner.fpkzo(path, argument)),
                runImpersonated
            );
        }
        IOpenFile IPathFileSystem.mfyoo(string path, FileOpenMode mode, zeopv options) {
            return (IOpenFile)runImpersonated(() => inner.mfyoo(path, mode, options));
        }
        void IPathFileSystem.qfjex(string path) {
            // The delegate needs a Func<object>, so void operations return null from the lambda
            // and the delegate's result is ignored.
            runImpersonated(() => { inner.qfjex(path); return null; });
        }
        void IPathFileSystem.xycau(string path) {
            runImpersonated(() => { inner.xycau(path); return null; });
        }
        void IPathFileSystem.wpuec(string path) {
            runImpersonated(() => { inner.wpuec(path); return null; });
        }
        FileSystemItemInfo IPathFileSystem.ywyuo(string path) {
            return (FileSystemItemInfo)runImpersonated(() => inner.ywyuo(path));
        }
        void IPathFileSystem.krbyl(string path, FileSystemItemInfo item) {
            runImpersonated(() => { inner.krbyl(path, item); return null; });
        }
        void IPathFileSystem.tgztt(string sourcePath, string targetPath) {
            runImpersonated(() => { inner.tgztt(sourcePath, targetPath); return null; });
        }
        void IPathFileSystem.jtpfq(string sourcePath, string targetPath) {
            runImpersonated(() => { inner.jtpfq(sourcePath, targetPath); return null; });
        }
        /// <summary>
        /// Returned without going through the delegate.
        /// </summary>
        PathHelper IPathFileSystem.gmlde() {
            return inner.gmlde();
        }
    }
}
namespace Rebex.Net.Servers {
    public class ServerUserCollection : Core.UserCollection<ServerUser> {
        internal ServerUserCollection(System.Collections.Generic.IDictionary<string, ServerUser> users)
            : base(users) {
        }
        /// <summary>
        /// Items are stored as ServerUser already, so the same object is returned unchanged.
        /// </summary>
        internal override ServerUser ConvertUser(ServerUser user) {
            return user;
        }
        public ServerUser Add(string userName, string password) {
            // Builds the user from name and password only and adds it through the base collection.
            // The added instance is returned to the caller.
            ServerUser user = new ServerUser(userName, password);
            this.Add(user);
            return user;
        }
    }
}
