/*
 * Factory contract that creates a context and connects to an endpoint using host and server names.
 */
using Rebex.Net;
using System.Net;

namespace scuxq
{
    internal interface IConnectionFactory
    {
        fwfmy CreateContext();

        ibknl Connect(bgdns settings, EndPoint endPoint, string hostName, string serverName);
    }
}
