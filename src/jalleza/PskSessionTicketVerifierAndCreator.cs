/*
 * Server-side builder of resumption state: CreatePskTicket turns a NewSessionTicket and the
 * current key schedule into a PskSessionTicket carrying a derived PSK. CreateKeySchedules turns
 * offered tickets plus the handshake transcript into key schedules, one per ticket. Both public
 * methods check the disposed flag first. The injected clock is handed to every created ticket,
 * which later reads it for age and expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// Implementation of <see cref="IPskSessionTicketVerifierAndCreator"/> 
    /// </summary>
    internal class PskSessionTicketVerifierAndCreator : IPskSessionTicketVerifierAndCreator, IDisposable
    {
        private readonly HashServiceProvider m_hashServiceProvider;
        private readonly IKeyScheduleService m_keyScheduleService;
        /// <summary>
        /// Shared with each created ticket; tickets call it for creation time, age and validity
        /// checks.
        /// </summary>
        private readonly Func<DateTime> m_getDateTimeFunc;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="PskSessionTicketVerifierAndCreator"/> class.
        /// </summary>
        /// <param name="hashServiceProvider">The hash service provider.</param>
        /// <param name="keyScheduleService">The key schedule service.</param>
        /// <param name="getDateTimeFunc">The function to retrieve the current UTC DateTime</param>
        public PskSessionTicketVerifierAndCreator(HashServiceProvider hashServiceProvider, IKeyScheduleService keyScheduleService, Func<DateTime> getDateTimeFunc)
        {
            if (hashServiceProvider == null)
                throw new ArgumentNullException("hashServiceProvider");

            if (keyScheduleService == null)
                throw new ArgumentNullException("keyScheduleService");

            if (getDateTimeFunc == null)
                throw new ArgumentNullException("getDateTimeFunc");

            m_hashServiceProvider = hashServiceProvider;
            m_keyScheduleService = keyScheduleService;
            m_getDateTimeFunc = getDateTimeFunc;
            m_disposed = false;
        }

        /// <inheritdoc cref="IPskSessionTicketVerifierAndCreator.CreatePskTicket(NewSessionTicketMessage, KeySchedule, TlsOriginalSessionData)"/>
        public PskSessionTicket CreatePskTicket(NewSessionTicketMessage newSessionTicket, KeySchedule keySchedule, TlsOriginalSessionData originalSessionData)
        {
            this.ThrowIfDisposed();

            if (newSessionTicket == null)
                throw new ArgumentNullException("newSessionTicket");

            if (keySchedule == null)
                throw new ArgumentNullException("keySchedule");

            if (originalSessionData == null)
                throw new ArgumentNullException("originalSessionData");

            // PSK = HKDF-Expand-Label(base key, resumption label, ticket nonce) with output length
            // equal to the hash size of the schedule's algorithm, so a 32-byte hash yields a
            // 32-byte PSK; distinct nonces give distinct PSKs from one base key.
            var pskValue = Hkdf.ExpandLabel((PskKeyEntity)keySchedule.KeyScheduleEntry.BaseKey, HkdfLabel.Resumption, new HkdfContext(newSessionTicket.TicketNonce), (int)HashSizes.GetHashSize(keySchedule.HashingAlgorithmId), keySchedule.HashingAlgorithmId);
            // The wrapper marks the value as constructed, which PskSessionTicket checks, and
            // rejects an empty expansion.
            var psk = new PskValueInterlockBoundarySafeData(pskValue.Value);

            return new PskSessionTicket(newSessionTicket, originalSessionData, psk, m_getDateTimeFunc);
        }

        /// <inheritdoc cref="IPskSessionTicketVerifierAndCreator.CreateKeySchedules(ItemList{PskSessionTicket}, ImmutableArray{byte}, OptionalTlsExtensions)"/>
        public ItemList<PskTicketWithKeySchedule> CreateKeySchedules(ItemList<PskSessionTicket> pskSessionTickets, ImmutableArray<byte> messagesSentAndReceived, OptionalTlsExtensions optionalTlsExtensions)
        {
            this.ThrowIfDisposed();

            // A single ticket is handled directly, without building an intermediate array.
            if (pskSessionTickets.IsSingleItem)
                return (ItemList<PskTicketWithKeySchedule>)CreatePskTicketWithKeySchedule(messagesSentAndReceived, optionalTlsExtensions, pskSessionTickets.SingleItem);

            // Select keeps input order, so result entry i belongs to input ticket i.
            return (ItemList<PskTicketWithKeySchedule>)((IEnumerable<PskSessionTicket>)pskSessionTickets).Select(_ => CreatePskTicketWithKeySchedule(messagesSentAndReceived, optionalTlsExtensions, _)).ToArray();
        }

        /// <summary>
        /// Hashes the transcript with the ticket's hashing algorithm and creates the server key schedule from the ticket's PSK.
        /// </summary>
        private PskTicketWithKeySchedule CreatePskTicketWithKeySchedule(ImmutableArray<byte> messagesSentAndReceived, OptionalTlsExtensions optionalTlsExtensions, PskSessionTicket psk)
        {
            // The transcript is hashed with the algorithm of the ticket's original session, so
            // each ticket may need a different hash over the same messages.
            var hashingAlgorithmId = psk.TlsOriginalSessionData.HashingAlgorithmId;

            using (var hashingService = m_hashServiceProvider.Create(hashingAlgorithmId))
            {
                hashingService.Update(messagesSentAndReceived);
                // The transcript hash service is still open here; the using block disposes it once
                // CreateKeySchedule returns.
                var keySchedule = m_keyScheduleService.CreateKeySchedule(TlsEndpointRole.Server, (VolatileByteArray)psk.Psk, hashingService, optionalTlsExtensions.ToKeyScheduleOptions());
                return new PskTicketWithKeySchedule(psk, keySchedule);
            }
        }

        public void Dispose()
        {
            // Only sets the flag; the injected hash provider and key schedule service are left
            // undisposed.
            m_disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (m_disposed)
            {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }
    }
}
