namespace Rebex.Net.Servers
{
    using System.IO;
    using System.Text;

    /// <summary>
    /// The local disk for the UseNativeFilesystem setting on Windows. It does its work through
    /// the .NET file APIs of DotNetVirtualFileSystem, which call the same Win32 functions.
    /// </summary>
    internal class WindowsVirtualFileSystem : DotNetVirtualFileSystem
    {
        public WindowsVirtualFileSystem(FileShare shareMode, Encoding encoding)
            : base(shareMode, encoding)
        {
        }
    }
}
