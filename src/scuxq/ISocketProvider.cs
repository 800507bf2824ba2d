/*
 * Exposes a custom socket and a system socket, each wrapped in mzahw.
 */
using Rebex.Net;
using System.Net.Sockets;

namespace scuxq
{
    internal interface ISocketProvider
    {
        mzahw<ISocket> CustomSocket { get; }

        mzahw<Socket> SystemSocket { get; }
    }
}
