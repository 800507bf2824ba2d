namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Base class of custom file systems a <see cref="Rebex.Net.Servers.FileServerUser"/> can be
    /// given instead of the local disk.
    /// </summary>
    public abstract class FileSystemProvider
    {
        /// <summary>
        /// Returns the service of the given type this provider offers, or null. By default a
        /// provider offers the services it implements itself.
        /// </summary>
        public virtual TService GetService<TService>() where TService : class
        {
            return this as TService;
        }
    }
}
