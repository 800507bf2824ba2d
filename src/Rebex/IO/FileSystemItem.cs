/*
 * Abstract, serializable base describing one file system entry: subclasses say whether it is a
 * file, directory or link, give its name, path and length, and supply the three nullable
 * timestamps through protected getters.
 */
using System;
using System.IO;

namespace Rebex.IO
{
	[Serializable]
	internal abstract class FileSystemItem
	{
		public abstract bool IsFile { get; }
		public abstract bool IsDirectory { get; }
		public abstract bool IsLink { get; }

        public abstract string Name { get; }
        public abstract string Path { get; }

        public DateTime? LastWriteTime { get { return GetLastWriteTime(); } }
        protected abstract DateTime? GetLastWriteTime();
        public DateTime? LastAccessTime { get { return GetLastAccessTime(); } }
        protected abstract DateTime? GetLastAccessTime();
        public DateTime? CreationTime { get { return GetCreationTime(); } }
        protected abstract DateTime? GetCreationTime();
        public abstract long Length { get; }
	}
}
