using System.Net;

namespace Rebex.Internal
{
    internal static class IPEndPointExtensions
    {
        /// <summary>
        /// Returns the address of an IP end point, or null for any other end point.
        /// </summary>
        public static IPAddress GetAddress(this EndPoint endPoint)
        {
            IPEndPoint ipEndPoint = endPoint as IPEndPoint;
            if (ipEndPoint == null)
                return null;
            return ipEndPoint.Address;
        }
    }
}
