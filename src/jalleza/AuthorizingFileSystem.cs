/*
 * Wraps a path-based file system under a virtual root so each session operation is authorized,
 * logged and reported through the owning server. Most operations enter the session scope from
 * lkyqr, resolve the path to a node and ask server.jvajk whether the user may act, throwing
 * FileSystemOperationException if not. They then delegate to the inner capuf and log the outcome
 * at debug level from a finally block. Opened files and directories come back wrapped in handles
 * that re-enter the session scope per call, count bytes or items, and on close log and report
 * reads and writes to the server.
 */
namespace jalleza
{
    using Rebex;
    using Rebex.Net.Servers;
    using System;

    /// <summary>
    /// Implements IPathFileSystem explicitly, so its operations are reachable only through that
    /// interface.
    /// </summary>
    internal class AuthorizingFileSystem : IPathFileSystem
    {
        private readonly FileServer server;
        private readonly ServerSession session;
        private readonly capuf fileSystem;
        private readonly FileServerUser user;
        private readonly dhctl context;
        /// <summary>
        /// Read once at construction, so later changes to the server setting do not affect this
        /// instance's directory listings.
        /// </summary>
        private readonly bool showHiddenItems;
        private readonly FileSystemOperation getItemInfoOperation;

        public AuthorizingFileSystem(FileServer server, ServerSession session, IPathFileSystem baseFileSystem, string virtualRoot, FileServerUser user, dhctl context)
        {
            this.server = server;
            this.session = session;
            this.user = user;
            this.context = context;
            this.showHiddenItems = server.Settings.ShowHiddenItems;
            // When the setting is on, reading item info needs List permission. Otherwise it is
            // checked with Unrestricted, which still passes through the server's authorization
            // call.
            this.getItemInfoOperation = server.Settings.GetItemInfoRequiresListPermission ? FileSystemOperation.List : FileSystemOperation.Unrestricted;
            // The inner file system is built inside the session scope, as every later call on it
            // is.
            using (session.lkyqr())
            {
                this.fileSystem = new capuf(virtualRoot, baseFileSystem);
            }
        }

        /// <summary>
        /// Turns an outcome flag into the word used in the debug log lines.
        /// </summary>
        internal static string rqgti(bool success)
        {
            if (!success)
            {
                return "failure";
            }
            return "success";
        }

        private void CheckAccess(string path, FileSystemOperation operation, FileServerAction action)
        {
            hvtlm node;
            bool flag;
            try
            {
                // Any exception, whether from resolving the node or from the server's
                // authorization call, is logged as an error and treated as a denial rather than
                // propagated.
                node = this.fileSystem.uszby(path);
                flag = this.server.jvajk(this.session, this.user, node, operation, action);
            }
            catch (Exception exception)
            {
                this.context.edlpt(LogLevel.Error, "Error inside custom event handler: {0}.", new object[] { exception });
                flag = false;
            }
            if (!flag)
            {
                throw new FileSystemOperationException(heexm.pqstm);
            }
        }

        /// <summary>
        /// Called from FileHandle.mubei after a close. Failures in resolving the node or in the
        /// server's handler are logged and swallowed, so reporting cannot fail the close.
        /// </summary>
        private void ReportRead(string path, long length, bool success)
        {
            try
            {
                hvtlm node = this.fileSystem.uszby(path);
                this.server.tjowl(this.session, this.user, node, length, success);
            }
            catch (Exception exception)
            {
                this.context.edlpt(LogLevel.Error, "Error inside custom event handler: {0}.", new object[] { exception });
            }
        }

        /// <summary>
        /// Same as ReportRead, but reports bytes written through the server's ndjvt.
        /// </summary>
        private void ReportWritten(string path, long length, bool success)
        {
            try
            {
                hvtlm node = this.fileSystem.uszby(path);
                this.server.ndjvt(this.session, this.user, node, length, success);
            }
            catch (Exception exception)
            {
                this.context.edlpt(LogLevel.Error, "Error inside custom event handler: {0}.", new object[] { exception });
            }
        }

        wrrok IPathFileSystem.fpkzo(string path, string mask)
        {
            using (this.session.lkyqr())
            {
                // flag turns true only after both the access check and the open succeed, so a
                // denial or inner error is logged as failure before the exception propagates.
                bool flag = false;
                try
                {
                    this.CheckAccess(path, FileSystemOperation.List, FileServerAction.OpenDirectory);
                    wrrok inner = this.fileSystem.fpkzo(path, mask);
                    flag = true;
                    // The inner handle is wrapped so enumeration applies the showHiddenItems
                    // setting and closing logs the item count.
                    return new DirectoryHandle(this, inner, path);
                }
                finally
                {
                    this.context.edlpt(LogLevel.Debug, "Opening directory '{0}': {1}.", new object[] { path, rqgti(flag) });
                }
            }
        }

        IOpenFile IPathFileSystem.mfyoo(string path, FileOpenMode mode, zeopv access)
        {
            using (this.session.lkyqr())
            {
                Nullable<bool> isNew;
                // Starts empty; an access value other than the three listed leaves it with no Read
                // or Write bit.
                FileSystemOperation operation = 0;
                switch (access)
                {
                    case zeopv.xppiz:
                        operation = FileSystemOperation.Read;
                        break;

                    case zeopv.xizvl:
                        operation = FileSystemOperation.Write;
                        break;

                    case zeopv.lhfrv:
                        operation = FileSystemOperation.Read | FileSystemOperation.Write;
                        break;
                }
                // The mode adds Create or Write bits and decides whether the file counts as new.
                // isNew is true or false when the mode settles it, and null when it depends on
                // whether the file exists. For example, access xizvl with mode swbqo asks for
                // Write and Create and marks the file new.
                switch (mode)
                {
                    case FileOpenMode.btduw:
                        operation |= FileSystemOperation.Create;
                        isNew = true;
                        break;

                    case FileOpenMode.swbqo:
                        operation |= FileSystemOperation.Write | FileSystemOperation.Create;
                        isNew = true;
                        break;

                    case FileOpenMode.tuxzy:
                        isNew = false;
                        break;

                    case FileOpenMode.ibtot:
                        {
                            operation |= FileSystemOperation.Create;
                            isNew = null;
                            break;
                        }
                    case FileOpenMode.beuur:
                        {
                            operation |= FileSystemOperation.Write;
                            isNew = true;
                            break;
                        }
                    default:
                        {
                            isNew = null;
                            break;
                        }
                }
                bool flag = false;
                try
                {
                    this.CheckAccess(path, operation, FileServerAction.OpenFile);
                    // The item is probed before opening only when server.upwav is set and the mode
                    // left isNew open; a null info means the file did not exist, so it is new.
                    // Otherwise an undecided isNew becomes false.
                    if (this.server.upwav && !isNew.HasValue)
                    {
                        FileSystemItemInfo info = this.fileSystem.ywyuo(path);
                        isNew = new bool?(info == null);
                    }
                    IOpenFile stream = this.fileSystem.mfyoo(path, mode, access);
                    flag = true;
                    return new FileHandle(this, stream, path, isNew.GetValueOrDefault());
                }
                finally
                {
                    // Mode and access are cast to the System.IO enums for the log text.
                    this.context.edlpt(LogLevel.Debug, "Opening file '{0}' ({1}, {2}): {3}.", new object[] { path, (System.IO.FileMode)mode, (System.IO.FileAccess)access, rqgti(flag) });
                }
            }
        }

        void IPathFileSystem.qfjex(string path)
        {
            using (this.session.lkyqr())
            {
                bool flag = false;
                try
                {
                    this.CheckAccess(path, FileSystemOperation.Create, FileServerAction.CreateDirectory);
                    this.fileSystem.qfjex(path);
                    flag = true;
                }
                finally
                {
                    this.context.edlpt(LogLevel.Debug, "Creating directory '{0}': {1}.", new object[] { path, rqgti(flag) });
                }
            }
        }

        void IPathFileSystem.xycau(string path)
        {
            using (this.session.lkyqr())
            {
                bool flag = false;
                try
                {
                    this.CheckAccess(path, FileSystemOperation.Delete, FileServerAction.DeleteDirectory);
                    this.fileSystem.xycau(path);
                    flag = true;
                }
                finally
                {
                    this.context.edlpt(LogLevel.Debug, "Removing directory '{0}': {1}.", new object[] { path, rqgti(flag) });
                }
            }
        }

        void IPathFileSystem.wpuec(string path)
        {
            using (this.session.lkyqr())
            {
                bool flag = false;
                try
                {
                    this.CheckAccess(path, FileSystemOperation.Delete, FileServerAction.DeleteFile);
                    this.fileSystem.wpuec(path);
                    flag = true;
                }
                finally
                {
                    this.context.edlpt(LogLevel.Debug, "Deleting file '{0}': {1}.", new object[] { path, rqgti(flag) });
                }
            }
        }

        FileSystemItemInfo IPathFileSystem.ywyuo(string path)
        {
            using (this.session.lkyqr())
            {
                FileSystemItemInfo info = null;
                bool flag = false;
                try
                {
                    // Uses the permission chosen in the constructor from
                    // GetItemInfoRequiresListPermission.
                    this.CheckAccess(path, this.getItemInfoOperation, FileServerAction.GetItemInfo);
                    info = this.fileSystem.ywyuo(path);
                    flag = true;
                }
                finally
                {
                    string str;
                    // A successful lookup that returns null means the item does not exist. It is
                    // logged as not found instead of success, and null is returned to the caller.
                    if (flag && info == null)
                    {
                        str = "not found";
                    }
                    else
                    {
                        str = rqgti(flag);
                    }
                    string message = str;
                    this.context.edlpt(LogLevel.Debug, "Getting item info on '{0}': {1}.", new object[] { path, message });
                }
                return info;
            }
        }

        void IPathFileSystem.krbyl(string path, FileSystemItemInfo info)
        {
            using (this.session.lkyqr())
            {
                // Access is checked before the try, so a denied request throws without the debug
                // log line the other operations write.
                this.CheckAccess(path, FileSystemOperation.Write, FileServerAction.SetItemInfo);
                bool flag = false;
                try
                {
                    this.fileSystem.krbyl(path, info);
                    flag = true;
                }
                finally
                {
                    this.context.edlpt(LogLevel.Debug, "Setting item info on '{0}': {1}.", new object[] { path, rqgti(flag) });
                }
            }
        }

        void IPathFileSystem.tgztt(string sourcePath, string targetPath)
        {
            using (this.session.lkyqr())
            {
                bool flag = false;
                try
                {
                    // The target is checked first for Write and Create, then the source for Read;
                    // either denial throws before anything is copied.
                    this.CheckAccess(targetPath, FileSystemOperation.Write | FileSystemOperation.Create, FileServerAction.OpenFile);
                    this.CheckAccess(sourcePath, FileSystemOperation.Read, FileServerAction.OpenFile);
                    this.fileSystem.tgztt(sourcePath, targetPath);
                    flag = true;
                }
                finally
                {
                    this.context.edlpt(LogLevel.Debug, "Copying '{0}' to '{1}': {2}.", new object[] { sourcePath, targetPath, rqgti(flag) });
                }
            }
        }

        void IPathFileSystem.jtpfq(string sourcePath, string targetPath)
        {
            using (this.session.lkyqr())
            {
                bool flag = false;
                try
                {
                    // Per-path checks run only when server.vmwyl is set. Which checks apply
                    // depends on whether the source is a directory, found by an extra item-info
                    // lookup on the inner file system.
                    if (this.server.vmwyl)
                    {
                        FileSystemItemInfo info = this.fileSystem.ywyuo(sourcePath);
                        // A directory move needs Create on the target and Delete on the source.
                        // Anything else, including a source that is not found, is treated as a
                        // file and needs Write and Create on the target plus Read and Delete on
                        // the source.
                        if (info != null && info.mkfgb == Rebex.IO.ItemType.Directory)
                        {
                            this.CheckAccess(targetPath, FileSystemOperation.Create, FileServerAction.CreateDirectory);
                            this.CheckAccess(sourcePath, FileSystemOperation.Delete, FileServerAction.DeleteDirectory);
                        }
                        else
                        {
                            this.CheckAccess(targetPath, FileSystemOperation.Write | FileSystemOperation.Create, FileServerAction.OpenFile);
                            this.CheckAccess(sourcePath, FileSystemOperation.Read | FileSystemOperation.Delete, FileServerAction.DeleteFile);
                        }
                    }
                    this.fileSystem.jtpfq(sourcePath, targetPath);
                    flag = true;
                }
                finally
                {
                    this.context.edlpt(LogLevel.Debug, "Renaming '{0}' to '{1}': {2}.", new object[] { sourcePath, targetPath, rqgti(flag) });
                }
            }
        }

        /// <summary>
        /// Delegates directly without entering the session scope or checking access.
        /// </summary>
        PathHelper IPathFileSystem.gmlde()
        {
            return this.fileSystem.gmlde();
        }

        /// <summary>
        /// Used by the nested handles, which have no session of their own.
        /// </summary>
        private IDisposable EnterSession()
        {
            return this.session.lkyqr();
        }

        private void Log(LogLevel level, string format, params object[] args)
        {
            this.context.edlpt(level, format, args);
        }

        private class FileHandle : IOpenFile, FileSystemHandle
        {
            private AuthorizingFileSystem owner;
            private readonly IOpenFile inner;
            private readonly string path;
            private long bytesWritten;
            /// <summary>
            /// Stays null until the first read call, so a handle never read from reports no read on
            /// close. Even one read returning 0 makes it report a read of 0 bytes.
            /// </summary>
            private Nullable<long> bytesRead;
            /// <summary>
            /// Set when opened; a new file reports a write on close even with no bytes written.
            /// </summary>
            private readonly bool isNew;

            public IOpenFile yxqpg
            {
                get
                {
                    return this.inner;
                }
            }

            public string apkkm
            {
                get
                {
                    return this.path;
                }
            }

            public FileHandle(AuthorizingFileSystem owner, IOpenFile inner, string path, bool isNew)
            {
                this.owner = owner;
                this.inner = inner;
                this.path = path;
                this.isNew = isNew;
            }

            public int klybx(byte[] buffer, int offset, int count)
            {
                // Each read and write enters the owner's session scope, the same scope the open
                // ran in.
                using (this.owner.EnterSession())
                {
                    count = this.inner.klybx(buffer, offset, count);
                    // count now holds the bytes the inner file actually returned, so the total
                    // reflects data delivered, not bytes requested.
                    this.bytesRead = new Nullable<long>(this.bytesRead.GetValueOrDefault() + count);
                    return count;
                }
            }

            public void lpqbd(byte[] buffer, int offset, int count)
            {
                using (this.owner.EnterSession())
                {
                    this.inner.lpqbd(buffer, offset, count);
                    // Adds the requested count, since the inner write returns no count.
                    this.bytesWritten += count;
                }
            }

            public long mcjpx(FileSeekOrigin origin, long offset)
            {
                using (this.owner.EnterSession())
                {
                    return this.inner.mcjpx(origin, offset);
                }
            }

            public void mpomr(FileSystemItemInfo info)
            {
                using (this.owner.EnterSession())
                {
                    bool flag = false;
                    try
                    {
                        this.inner.mpomr(info);
                        flag = true;
                    }
                    finally
                    {
                        this.owner.Log(LogLevel.Debug, "Setting item info on '{0}': {1}.", new object[] { this.path, rqgti(flag) });
                    }
                }
            }

            /// <summary>
            /// The session scope covers only the inner close. Logging and reporting happen after
            /// it, and reports run even when the close threw, with success taken only from the
            /// caller's flag (true after a complete transfer, false when the handle is abandoned).
            /// </summary>
            public void mubei(bool success)
            {
                bool flag = false;
                try
                {
                    using (this.owner.EnterSession())
                    {
                        this.inner.mubei(success);
                    }
                    flag = true;
                }
                finally
                {
                    this.owner.Log(LogLevel.Debug, "Closing file '{0}': {1}.", new object[] { this.path, rqgti(flag) });
                }
                // A file created new and closed without writes reports a write of 0 bytes. An
                // existing file that was opened and read for 1000 bytes reports only the read.
                if (this.bytesRead.HasValue)
                {
                    this.owner.ReportRead(this.path, this.bytesRead.Value, success);
                }
                if (this.isNew || (this.bytesWritten > 0))
                {
                    this.owner.ReportWritten(this.path, this.bytesWritten, success);
                }
            }

            public void mfvpk()
            {
                // Forwarded without entering the session scope and without logging.
                this.inner.mfvpk();
            }
        }

        private class DirectoryHandle : wrrok, FileSystemHandle
        {
            private readonly AuthorizingFileSystem owner;
            private readonly wrrok inner;
            private readonly string path;
            /// <summary>
            /// Counts every item the inner enumerator returned, including ones skipped by the
            /// attribute filter.
            /// </summary>
            private int itemCount;

            public string lgspl
            {
                get
                {
                    return this.path;
                }
            }

            public DirectoryHandle(AuthorizingFileSystem owner, wrrok inner, string path)
            {
                this.owner = owner;
                this.inner = inner;
                this.path = path;
            }

            public void mpomr(FileSystemItemInfo info)
            {
                using (this.owner.EnterSession())
                {
                    bool flag = false;
                    try
                    {
                        this.inner.mpomr(info);
                        flag = true;
                    }
                    finally
                    {
                        this.owner.Log(LogLevel.Debug, "Setting item info on '{0}': {1}.", new object[] { this.path, rqgti(flag) });
                    }
                }
            }

            public FileSystemItemInfo zvteo()
            {
                bool showHidden = this.owner.showHiddenItems;
                using (this.owner.EnterSession())
                {
                    FileSystemItemInfo info;
                    // Loops past items whose attributes include vnfhs unless showHiddenItems is
                    // set; a null from the inner enumerator ends the listing. With the setting off
                    // and inner items A (vnfhs set), B, then null, the first call returns B with
                    // itemCount 2, and the next call returns null.
                    do
                    {
                        info = this.inner.zvteo();
                        if (info == null)
                        {
                            return null;
                        }
                        this.itemCount++;
                        if (showHidden)
                        {
                            break;
                        }
                    }
                    while ((info.pfbdi & FileItemAttributes.vnfhs) != 0);
                    return info;
                }
            }

            public void mubei(bool abort)
            {
                bool flag = false;
                try
                {
                    using (this.owner.EnterSession())
                    {
                        // As in FileHandle, only the inner close runs in the session scope; the
                        // log line is written afterwards even when the close throws.
                        this.inner.mubei(abort);
                    }
                    flag = true;
                }
                finally
                {
                    // The last argument adds the plural s, giving for example "1 item" but "3
                    // items" in the log.
                    this.owner.Log(LogLevel.Debug, "Closing directory '{0}': {1} ({2} item{3} enumerated).", new object[] { this.path, rqgti(flag), this.itemCount, (this.itemCount == 1) ? "" : "s" });
                }
            }
        }
    }
}
