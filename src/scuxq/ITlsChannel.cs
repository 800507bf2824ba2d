/*
 * TLS channel with an id, an inner connection, tasks for closing and state, and NegotiateAsync,
 * which yields a TLS version result.
 */
using Rebex.Net;
using System.Threading.Tasks;

namespace scuxq
{
    internal interface ITlsChannel : kotaj, qphug, ugyam, System.IDisposable, dteho, IAsyncReceiver, tleqf
    {
        int Id { get; }

        kotaj Inner { get; }

        Task Closed { get; }

        Task<ConnectionState> State { get; }

        Task<lquyk<TlsVersion>> NegotiateAsync(gedmx parameters);
    }
}
