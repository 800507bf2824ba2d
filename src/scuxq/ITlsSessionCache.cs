/*
 * Stores TLS sessions by session id bytes and finds them again.
 */
using Rebex.Net;

namespace scuxq
{
    internal interface ITlsSessionCache
    {
        void Add(byte[] sessionId, TlsSession session);

        TlsSession Find(byte[] sessionId);
    }
}
