/*
 * Node in a file system tree. Each node reports its name, paths, type, existence, size,
 * attributes, times and read-only state, links to its parent, provider and context, and enumerates
 * its children. Changing operations such as Rename, CopyTo, MoveTo, AttachTo and the Set methods
 * return an IFileSystemNode rather than void, so callers continue with the returned node.
 */
using Rebex.IO.FileSystem;
using System.Collections.Generic;

namespace scuxq
{
    internal interface IFileSystemNode : System.Collections.Generic.IEnumerable<IFileSystemNode>, System.Collections.IEnumerable
    {
        csmfw Provider { get; }

        string Name { get; }

        string Path { get; }

        string DisplayPath { get; }

        dfdss Location { get; }

        NodeType NodeType { get; }

        IFileSystemNode Parent { get; }

        bool Exists { get; }

        bool IsFile { get; }

        bool IsDirectory { get; }

        bool IsRoot { get; }

        long Length { get; }

        NodeAttributes Attributes { get; }

        NodeTimeInfo TimeInfo { get; }

        bool IsReadOnly { get; }

        object Tag { get; set; }

        kytjx Context { get; }

        IEnumerable<IFileSystemNode> GetChildren();

        IEnumerable<IFileSystemNode> GetChildren(NodeType type);

        NodeContent GetContent(NodeContentParameters parameters);

        IFileSystemNode Refresh();

        IFileSystemNode Clone();

        IFileSystemNode Rename(string newName);

        IFileSystemNode CopyTo(IFileSystemNode target);

        IFileSystemNode MoveTo(IFileSystemNode target);

        IFileSystemNode SetContent(NodeContent content);

        IFileSystemNode SetAttributes(NodeAttributes attributes);

        IFileSystemNode SetTimeInfo(NodeTimeInfo timeInfo);

        /// <summary>
        /// Delete reports its outcome as a bool, unlike the node-returning operations.
        /// </summary>
        bool Delete();

        IFileSystemNode AttachTo(IDirectoryNode directory);

        /// <summary>
        /// Tests the node against a predicate the caller supplies.
        /// </summary>
        bool Matches(System.Func<IFileSystemNode, bool> predicate);
    }
}
