/*
 * TLS connection contract that writes records, sequenced messages and alerts, runs a handshake,
 * reads channel requests and closes, all asynchronously.
 */
using Rebex.Net;
using System.Threading.Tasks;

namespace scuxq
{
    internal interface ITlsConnection : kotaj, qphug, ugyam, System.IDisposable, dteho, IAsyncReceiver, tleqf
    {
        Task WriteRecordAsync(IRecordMessage record);

        Task WriteMessageAsync(ISequencedMessage message);

        Task WriteAlertAsync(ezeoy alert);

        Task<int> HandshakeAsync(xihpp parameters, mzahw<ajftm> localCertificate, mzahw<ajftm> remoteCertificate);

        /// <summary>
        /// Overload that adds a resume flag to the three-argument handshake.
        /// </summary>
        Task<int> HandshakeAsync(xihpp parameters, mzahw<ajftm> localCertificate, mzahw<ajftm> remoteCertificate, bool resume);

        Task<IChannelRequest> ReadAsync();

        Task CloseAsync(mzahw<ajftm> certificate);
    }
}
