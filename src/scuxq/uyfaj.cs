/*
 * Delegate that connects to a remote endpoint and can be cancelled through a token.
 */
using System.Net;
using System.Threading;

namespace scuxq
{
    internal delegate bwajq ConnectCallback(EndPoint remoteEndPoint, CancellationToken ct);
}
