/*
 * Session store that also exposes its sessions as a concurrent dictionary keyed by Guid.
 */
using System.Collections.Concurrent;

namespace scuxq
{
    internal interface IConcurrentSessionStore : ISessionStore, jurau, System.IDisposable
    {
        ConcurrentDictionary<System.Guid, qlhqx> Sessions { get; }
    }
}
