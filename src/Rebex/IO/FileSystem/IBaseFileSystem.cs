namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Path queries of a file system provider.
    /// </summary>
    internal interface IBaseFileSystem
    {
        /// <summary>
        /// Gets the identifier that qualifies this provider's paths ("Id:path").
        /// </summary>
        string Id { get; }

        bool DirectoryExists(VfsPath path);
    }
}
