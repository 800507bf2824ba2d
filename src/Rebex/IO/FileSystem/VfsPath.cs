using System;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// A path qualified by the identifier of its file system, in the form "Id:path".
    /// </summary>
    internal sealed class VfsPath
    {
        private readonly string fileSystemId;
        private readonly string path;

        public VfsPath(string qualifiedPath)
        {
            if (qualifiedPath == null)
                throw new ArgumentNullException("qualifiedPath");

            // Only the first colon splits, so "a:b:c" gives id "a" and path "b:c". With no colon
            // the index is -1, the id is empty, and the whole string becomes the path.
            int separator = qualifiedPath.IndexOf(':');
            this.fileSystemId = separator < 0 ? string.Empty : qualifiedPath.Substring(0, separator);
            this.path = qualifiedPath.Substring(separator + 1);
        }

        public string FileSystemId
        {
            get { return this.fileSystemId; }
        }

        public string Path
        {
            get { return this.path; }
        }

        public override string ToString()
        {
            // With an empty id this gives ":path", which parses back to the same empty id and
            // path.
            return this.fileSystemId + ":" + this.path;
        }
    }
}
