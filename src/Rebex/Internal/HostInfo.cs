using System.Net;

namespace Rebex.Internal
{
    internal static class HostInfo
    {
        /// <summary>
        /// Returns the host name of this machine.
        /// </summary>
        public static string GetHostName()
        {
            return Dns.GetHostName();
        }
    }
}
