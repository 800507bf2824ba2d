namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Gives the file system interface the server works with.
    /// </summary>
    internal interface IAsyncFileSystem
    {
        jalleza.IPathFileSystem FileSystem { get; }
    }
}
