/*
 * Directory node that enumerates its child nodes and lists subdirectories and files separately. It
 * also adds children and returns its provider.
 */
using System.Collections.Generic;

namespace scuxq
{
    internal interface IDirectoryNode : IFileSystemNode, System.Collections.Generic.IEnumerable<IFileSystemNode>, System.Collections.IEnumerable
    {
        IEnumerable<IDirectoryNode> GetDirectories();

        IEnumerable<rjwlf> GetFiles();

        IFileSystemNode AddChild(IFileSystemNode child);

        csmfw GetProvider();
    }
}
