namespace Rebex.Net.Servers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Rebex.IO;
    using jalleza;

    /// <summary>
    /// The local disk, through the .NET file APIs. Paths are physical absolute paths: the
    /// virtual root mapper (capuf) above it has already put them inside the user's root folder.
    /// An item that does not exist gives null from ywyuo; every failure is thrown as FileSystemOperationException.
    /// </summary>
    internal class DotNetVirtualFileSystem : FileSystemBase
    {
        private readonly FileShare shareMode;
        private readonly Encoding encoding;
        private readonly PathHelper pathInfo;

        public DotNetVirtualFileSystem(FileShare shareMode, Encoding encoding)
        {
            this.shareMode = shareMode;
            // File names reach .NET as strings, so the encoding is only kept for reference.
            this.encoding = encoding;

            // A backslash separator is taken to mean Windows, and the platform-dependent settings
            // below depend only on that.
            bool windows = Path.DirectorySeparatorChar == '\\';
            this.pathInfo = new PathHelper(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar,
                Path.VolumeSeparatorChar,
                !windows,
                true,
                Path.GetInvalidPathChars(),
                !windows);
        }

        public override PathHelper gmlde()
        {
            return this.pathInfo;
        }

        public override FileSystemItemInfo ywyuo(string path)
        {
            try
            {
                var file = new FileInfo(path);
                if (file.Exists)
                    return CreateItem(file);

                var directory = new DirectoryInfo(path);
                if (directory.Exists)
                    return CreateItem(directory);

                return null;
            }
            catch (Exception ex)
            {
                throw CreateException(path, ex);
            }
        }

        public override wrrok fpkzo(string path, string mask)
        {
            // A path that names a file gives heexm.harux rather than heexm.tybyh, so the two cases
            // stay distinct.
            if (!Directory.Exists(path))
                throw new FileSystemOperationException(File.Exists(path) ? heexm.harux : heexm.tybyh);

            try
            {
                var options = new EnumerationOptions();
                // Simple matching knows only "*" and "?", without the legacy DOS wildcard rules of
                // MatchType.Win32.
                options.MatchType = MatchType.Simple;
                options.MatchCasing = this.pathInfo.yfxoj ? MatchCasing.CaseSensitive : MatchCasing.CaseInsensitive;
                // Hidden and system items are listed too; the layer above decides what to show.
                options.AttributesToSkip = 0;
                // An unreadable entry throws during enumeration instead of being skipped silently;
                // zvteo maps that error.
                options.IgnoreInaccessible = false;
                options.RecurseSubdirectories = false;

                // A null mask lists everything. The enumeration is lazy, so errors for individual
                // entries appear only when the listing is read.
                IEnumerator<FileSystemInfo> items = new DirectoryInfo(path).EnumerateFileSystemInfos(mask ?? "*", options).GetEnumerator();
                return new DirectoryListing(path, items);
            }
            catch (Exception ex)
            {
                throw CreateException(path, ex);
            }
        }

        public override IOpenFile mfyoo(string path, FileOpenMode mode, zeopv access)
        {
            // This check also refuses a path held by a directory, and it runs before the mode is
            // cast below.
            if (mode == FileOpenMode.btduw && (File.Exists(path) || Directory.Exists(path)))
                throw new FileSystemOperationException(heexm.xynza);

            // The casts keep numeric values, so each FileOpenMode and zeopv value must equal its
            // FileMode or FileAccess counterpart.
            FileMode fileMode = (FileMode)mode;
            FileAccess fileAccess = (FileAccess)access;

            // .NET refuses to truncate a file opened only for reading.
            if ((fileMode == FileMode.Create || fileMode == FileMode.Truncate) && (fileAccess & FileAccess.Write) == 0)
                fileAccess |= FileAccess.Write;

            var stream = new hzmzm(path, fileMode, fileAccess, this.shareMode, 0, false, CreateException);
            return new FileHandle(path, stream.rllky());
        }

        /// <summary>
        /// Path.GetDirectoryName gives null for a root, and Directory.Exists(null) is false, so a
        /// root path is reported as heexm.harux.
        /// </summary>
        public override void qfjex(string path)
        {
            if (File.Exists(path) || Directory.Exists(path))
                throw new FileSystemOperationException(heexm.xynza);

            // Only the last segment is created, as mkdir does.
            if (!Directory.Exists(Path.GetDirectoryName(path)))
                throw new FileSystemOperationException(heexm.harux);

            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                throw CreateException(path, ex);
            }
        }

        public override void xycau(string path)
        {
            if (!Directory.Exists(path))
                throw new FileSystemOperationException(File.Exists(path) ? heexm.harux : heexm.tybyh);

            try
            {
                Directory.Delete(path, false);
            }
            catch (IOException ex)
            {
                // The usual reason is that the directory still has entries.
                throw new FileSystemOperationException(heexm.egrqq, "Directory not empty.", ex);
            }
            catch (Exception ex)
            {
                throw CreateException(path, ex);
            }
        }

        public override void wpuec(string path)
        {
            if (!File.Exists(path))
                throw new FileSystemOperationException(Directory.Exists(path) ? heexm.pqstm : heexm.tybyh);

            try
            {
                File.Delete(path);
            }
            catch (Exception ex)
            {
                throw CreateException(path, ex);
            }
        }

        public override void krbyl(string path, FileSystemItemInfo item)
        {
            bool isFile = File.Exists(path);
            if (!isFile && !Directory.Exists(path))
                throw new FileSystemOperationException(heexm.tybyh);

            try
            {
                bsrps given = item.ixhdt;
                if ((given & bsrps.Length) != 0)
                {
                    if (!isFile)
                        throw new FileSystemOperationException(heexm.pqstm, "Is a directory.");

                    // FileMode.Open fails instead of recreating a file that disappeared after the
                    // check above. SetLength cuts the file or extends it with zero bytes.
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Write, this.shareMode))
                        stream.SetLength(item.wklry);
                }

                SetTimes(path, isFile, item);
            }
            catch (FileSystemOperationException)
            {
                // throw; keeps the stack trace of errors raised in this method, such as the
                // directory case above.
                throw;
            }
            catch (Exception ex)
            {
                throw CreateException(path, ex);
            }
        }

        public override void tgztt(string sourcePath, string targetPath)
        {
            bool isFile = File.Exists(sourcePath);
            if (!isFile && !Directory.Exists(sourcePath))
                throw new FileSystemOperationException(heexm.tybyh);

            // The target must not exist, because neither copy nor move overwrites.
            if (File.Exists(targetPath) || Directory.Exists(targetPath))
                throw new FileSystemOperationException(heexm.xynza);

            try
            {
                if (isFile)
                    File.Copy(sourcePath, targetPath, false);
                else
                    CopyDirectory(sourcePath, targetPath);
            }
            catch (Exception ex)
            {
                throw CreateException(sourcePath, ex);
            }
        }

        public override void jtpfq(string sourcePath, string targetPath)
        {
            bool isFile = File.Exists(sourcePath);
            if (!isFile && !Directory.Exists(sourcePath))
                throw new FileSystemOperationException(heexm.tybyh);

            if (File.Exists(targetPath) || Directory.Exists(targetPath))
                throw new FileSystemOperationException(heexm.xynza);

            try
            {
                // Directory.Move cannot cross volumes. That failure arrives as an IOException and
                // goes through CreateException.
                if (isFile)
                    File.Move(sourcePath, targetPath);
                else
                    Directory.Move(sourcePath, targetPath);
            }
            catch (Exception ex)
            {
                throw CreateException(sourcePath, ex);
            }
        }

        /// <summary>
        /// Files are copied first, then subdirectories recursively. A failure part way through
        /// leaves the part already copied at the target.
        /// </summary>
        private static void CopyDirectory(string sourcePath, string targetPath)
        {
            Directory.CreateDirectory(targetPath);
            foreach (string file in Directory.GetFiles(sourcePath))
                File.Copy(file, Path.Combine(targetPath, Path.GetFileName(file)), false);
            foreach (string directory in Directory.GetDirectories(sourcePath))
                CopyDirectory(directory, Path.Combine(targetPath, Path.GetFileName(directory)));
        }

        /// <summary>
        /// Sets the times the item gives, creation first: where the platform has no creation
        /// time, setting it moves the last write time, which is then set after it.
        /// </summary>
        private static void SetTimes(string path, bool isFile, FileSystemItemInfo item)
        {
            bsrps given = item.ixhdt;
            if ((given & bsrps.CreationTime) != 0)
            {
                if (isFile)
                    File.SetCreationTimeUtc(path, ToUtc(item.ijzno));
                else
                    Directory.SetCreationTimeUtc(path, ToUtc(item.ijzno));
            }

            if ((given & bsrps.LastWriteTime) != 0)
            {
                if (isFile)
                    File.SetLastWriteTimeUtc(path, ToUtc(item.jbbsb));
                else
                    Directory.SetLastWriteTimeUtc(path, ToUtc(item.jbbsb));
            }

            if ((given & bsrps.LastAccessTime) != 0)
            {
                if (isFile)
                    File.SetLastAccessTimeUtc(path, ToUtc(item.ksvnt));
                else
                    Directory.SetLastAccessTimeUtc(path, ToUtc(item.ksvnt));
            }
        }

        private static DateTime ToUtc(DateTime value)
        {
            // An Unspecified value is taken as already UTC. For example, 10:00 Unspecified is
            // stored as 10:00 UTC, while 10:00 Local at UTC+2 becomes 08:00 UTC.
            return value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc);
        }

        private static FileSystemItemInfo CreateItem(FileSystemInfo info)
        {
            var file = info as FileInfo;
            // Only these four attributes pass through, and the cast keeps bit values, so
            // FileItemAttributes must use the same bits as FileAttributes for them.
            FileItemAttributes attributes = (FileItemAttributes)(info.Attributes & (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System | FileAttributes.ReparsePoint));

            // Directories are reported with length 0.
            return new FileSystemItemInfo(
                file != null ? ItemType.File : ItemType.Directory,
                attributes,
                info.Name,
                file != null ? file.Length : 0,
                info.CreationTimeUtc,
                info.LastWriteTimeUtc,
                info.LastAccessTimeUtc);
        }

        /// <summary>
        /// Turns a .NET failure into FileSystemOperationException. The message names no physical path (it reaches the
        /// client); the original exception is kept as the inner one.
        /// </summary>
        private static Exception CreateException(string path, Exception error)
        {
            // Order matters here. FileNotFoundException, DirectoryNotFoundException and
            // PathTooLongException all derive from IOException, so they must be tested before the
            // IOException case. ArgumentNullException derives from ArgumentException and therefore
            // lands in the invalid-path case.
            if (error is FileSystemOperationException)
                return error;
            if (error is FileNotFoundException)
                return new FileSystemOperationException(heexm.tybyh, "No such file.", error);
            if (error is DirectoryNotFoundException)
                return new FileSystemOperationException(heexm.harux, "No such path.", error);
            if (error is UnauthorizedAccessException || error is System.Security.SecurityException)
                return new FileSystemOperationException(heexm.pqstm, "Access denied.", error);
            if (error is PathTooLongException || error is ArgumentException || error is NotSupportedException)
                return new FileSystemOperationException(heexm.puflz, "Invalid path.", error);
            if (error is IOException)
                return new FileSystemOperationException(heexm.egrqq, "File system error.", error);

            // Anything unmatched is returned unchanged, so it is thrown as it came rather than as
            // FileSystemOperationException.
            return error;
        }

        /// <summary>
        /// An open file.
        /// </summary>
        private class FileHandle : IOpenFile
        {
            private readonly string path;
            private readonly Stream stream;

            public FileHandle(string path, Stream stream)
            {
                this.path = path;
                this.stream = stream;
            }

            public int klybx(byte[] buffer, int offset, int count)
            {
                try
                {
                    return this.stream.Read(buffer, offset, count);
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }

            public void lpqbd(byte[] buffer, int offset, int count)
            {
                try
                {
                    this.stream.Write(buffer, offset, count);
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }

            public long mcjpx(FileSeekOrigin origin, long offset)
            {
                try
                {
                    return this.stream.Seek(offset, (SeekOrigin)origin);
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }

            public void mfvpk()
            {
                // Flush(true) exists only on FileStream, so any other stream gives
                // NotSupportedException rather than a weaker flush.
                var file = this.stream as FileStream;
                if (file == null)
                    throw new NotSupportedException();

                try
                {
                    // Passing true also flushes the operating system's buffers to the device, not
                    // just the stream's own buffer.
                    file.Flush(true);
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }

            public void mpomr(FileSystemItemInfo item)
            {
                try
                {
                    if ((item.ixhdt & bsrps.Length) != 0)
                        this.stream.SetLength(item.wklry);

                    // Pending data would move the last write time again once it is written.
                    this.stream.Flush();
                    SetTimes(this.path, true, item);
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }

            /// <summary>
            /// The file is closed the same way whether the transfer was complete or not.
            /// </summary>
            public void mubei(bool success)
            {
                try
                {
                    // Disposing writes out buffered data, so a late write failure such as a full
                    // disk can surface here.
                    this.stream.Dispose();
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }
        }

        /// <summary>
        /// An open directory listing.
        /// </summary>
        private class DirectoryListing : wrrok
        {
            private readonly string path;
            private readonly IEnumerator<FileSystemInfo> items;

            public DirectoryListing(string path, IEnumerator<FileSystemInfo> items)
            {
                this.path = path;
                this.items = items;
            }

            public FileSystemItemInfo zvteo()
            {
                try
                {
                    // Errors for individual entries appear here on MoveNext and are mapped. Null
                    // marks the end of the listing.
                    if (!this.items.MoveNext())
                        return null;

                    return CreateItem(this.items.Current);
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }

            public void mpomr(FileSystemItemInfo item)
            {
                try
                {
                    // The times are set on the listed directory itself.
                    SetTimes(this.path, false, item);
                }
                catch (Exception ex)
                {
                    throw CreateException(this.path, ex);
                }
            }

            public void mubei(bool success)
            {
                this.items.Dispose();
            }
        }
    }
}
