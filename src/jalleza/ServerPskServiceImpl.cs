using System;
using System.Collections.Concurrent;
using System.Threading;

namespace jalleza
{
    /// <summary>
    /// Default server implementation of TLS 1.3 pre-shared-key based session resumption.
    /// Creates new PSK session tickets and keeps them in a memory cache keyed by the ticket identifier.
    /// </summary>
    internal class ServerPskServiceImpl : IServerPskService, IPskSessionTicketStore, IPskSessionTicketVerifierAndCreator, IDisposable
    {
        /// <summary>Lifetime of a newly created ticket in seconds.</summary>
        public const uint DefaultTicketLifeTimeInSeconds = 3600;
        /// <summary>
        /// A zero lifetime makes PskSessionTicket expire at creation time.
        /// </summary>
        private const uint ExpiredTicketLifeTime = 0;
        /// <summary>Length of the ticket identifier in bytes.</summary>
        public const int TicketLength = 16;

        /// <inheritdoc cref="IServerPskService.ServerSessionTicketsInMemoryCache" />
        public virtual ConcurrentDictionary<Guid, PskSessionTicket> ServerSessionTicketsInMemoryCache
        {
            get
            {
                // Throwing after Dispose also stops the background cleanup from reading the cache
                // once the service is disposed.
                this.ThrowIfDisposed();
                return m_aServerSessionTicketMemoryCacheOfCreatedTickets;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerPskServiceImpl"/> class.
        /// </summary>
        /// <param name="pskSessionTicketService">The PSK session ticket service.</param>
        /// <param name="randomBytesGenerator">The random bytes generator.</param>
        /// <exception cref="ArgumentNullException">When the required facilities are not provided</exception>
        public ServerPskServiceImpl(IPskSessionTicketVerifierAndCreator pskSessionTicketService, IRandomByteArrayGenerator randomBytesGenerator)
        {
            if (pskSessionTicketService == null)
                throw new ArgumentNullException("pskSessionTicketService");

            if (randomBytesGenerator == null)
                throw new ArgumentNullException("randomBytesGenerator");

            m_pskSessionTicketService = pskSessionTicketService;
            m_randomBytesGeneratorEntity = randomBytesGenerator;
            m_aServerSessionTicketMemoryCacheOfCreatedTickets = new ConcurrentDictionary<Guid, PskSessionTicket>();
            m_ticketNonceId = 0;
            m_disposed = false;
        }

        /// <inheritdoc cref="IPskSessionTicketVerifierAndCreator.CreatePskTicket(NewSessionTicketMessage, KeySchedule, TlsOriginalSessionData)"/>
        public virtual PskSessionTicket CreatePskTicket(NewSessionTicketMessage newSessionTicket, KeySchedule keySchedule, TlsOriginalSessionData originalSessionData)
        {
            this.ThrowIfDisposed();

            return m_pskSessionTicketService.CreatePskTicket(newSessionTicket, keySchedule, originalSessionData);
        }

        /// <inheritdoc cref="IPskSessionTicketVerifierAndCreator.CreateKeySchedules(ItemList{PskSessionTicket}, ImmutableArray{byte}, OptionalTlsExtensions)"/>
        public virtual ItemList<PskTicketWithKeySchedule> CreateKeySchedules(ItemList<PskSessionTicket> pskSessionTickets, ImmutableArray<byte> messagesSentAndReceived, OptionalTlsExtensions optionalTlsExtensions)
        {
            this.ThrowIfDisposed();

            return m_pskSessionTicketService.CreateKeySchedules(pskSessionTickets, messagesSentAndReceived, optionalTlsExtensions);
        }

        /// <inheritdoc cref="CreatePskTicketDataOrNull(TlsOriginalSessionData, KeySchedule, OuterServiceRequest)"/>
        public PskSessionTicket CreatePskTicketDataOrNull(TlsOriginalSessionData tlsOriginalSessionData, KeySchedule keySchedule)
        {
            return CreatePskTicketDataOrNull(tlsOriginalSessionData, keySchedule, OuterServiceRequest.Default);
        }

        /// <inheritdoc cref="IServerPskService.CreatePskTicketDataOrNull(TlsOriginalSessionData, KeySchedule, OuterServiceRequest)"/>
        public virtual PskSessionTicket CreatePskTicketDataOrNull(TlsOriginalSessionData tlsOriginalSessionData, KeySchedule keySchedule, OuterServiceRequest outerServiceRequest)
        {
            this.ThrowIfDisposed();

            if (tlsOriginalSessionData == null)
                throw new ArgumentNullException("tlsOriginalSessionData");

            if (keySchedule == null)
                throw new ArgumentNullException("keySchedule");

            // The random 32-bit value becomes ticket_age_add, which hides the real ticket age a
            // client sends back.
            var uniqueId = m_randomBytesGeneratorEntity.GenerateUInt32();
            // The counter gives each ticket a distinct 4-byte nonce. Interlocked keeps it unique
            // across threads until it wraps after 2^32 tickets.
            var increment = Interlocked.Increment(ref m_ticketNonceId);
            var ticketNonce = BitConverter.GetBytes(increment);
            // A GUID is 16 bytes, which matches TicketLength, so only 16-byte tickets can be
            // looked up.
            var ticketId = Guid.NewGuid();

            uint ticketLifeTimeOrZero = DefaultTicketLifeTimeInSeconds;
            IrreversibleModificationResult<PskSessionTicket> pskTicketWithKeySchedule = tlsOriginalSessionData.SelectedPskTicketOrNull;
            if (pskTicketWithKeySchedule.HasValue)
            {
                // a ticket created on a resumed session must not outlive the ticket it was resumed from
                var totalSeconds = tlsOriginalSessionData.SelectedPskTicketOrNull.GetItem().TicketAge.TotalSeconds;
                var parentLifeTime = tlsOriginalSessionData.SelectedPskTicketOrNull.GetItem().Ticket.TicketLifeTime;
                // The remaining time of the parent is truncated to whole seconds. For example, a
                // parent with a 3600 s lifetime that is 1000.7 s old gives 2599.3, so the new
                // lifetime is 2599 s; a parent as old as its lifetime or older gives 0.
                ticketLifeTimeOrZero = totalSeconds >= parentLifeTime ? ExpiredTicketLifeTime : (uint)(parentLifeTime - totalSeconds);
            }

            var newSessionTicket = new NewSessionTicketMessage(ticketLifeTimeOrZero, uniqueId, (ImmutableArray<byte>)ticketNonce, (ImmutableArray<byte>)ticketId.ToByteArray());

            var psk = CreatePskTicket(newSessionTicket, keySchedule, tlsOriginalSessionData);

            // If caching is not requested, the ticket is returned but cannot be found or taken
            // later.
            if (outerServiceRequest.IsMemoryCacheRequested())
                m_aServerSessionTicketMemoryCacheOfCreatedTickets.TryAdd(ticketId, psk);

            return psk;
        }

        /// <summary>
        /// Removes the <see cref="PskSessionTicket" /> identified by the ticket from the memory cache and returns it.
        /// </summary>
        /// <param name="ticket">The ticket identifier.</param>
        /// <returns>The removed ticket, or empty if the ticket has a wrong length.</returns>
        public virtual IrreversibleModificationResult<PskSessionTicket> TryTakePskSessionTicket(ImmutableArray<byte> ticket)
        {
            this.ThrowIfDisposed();

            // Any other length cannot be a GUID-based ticket and would make the Guid constructor
            // throw.
            if (ticket.Length != TicketLength)
                return IrreversibleModificationResult<PskSessionTicket>.Empty;

            var ticketId = new Guid(ticket.GetBytes());
            PskSessionTicket removed;
            // TryRemove makes the take atomic, so when two handshakes present the same ticket,
            // only one gets it.
            m_aServerSessionTicketMemoryCacheOfCreatedTickets.TryRemove(ticketId, out removed);

            return (IrreversibleModificationResult<PskSessionTicket>)removed;
        }

        /// <summary>
        /// Looks up the <see cref="PskSessionTicket" /> identified by the ticket in the memory cache without removing it.
        /// </summary>
        /// <param name="ticket">The ticket identifier.</param>
        /// <returns>The found ticket, or empty if the ticket has a wrong length or is not cached.</returns>
        public virtual IrreversibleModificationResult<PskSessionTicket> FindPskSessionTicket(ImmutableArray<byte> ticket)
        {
            this.ThrowIfDisposed();

            if (ticket.Length != TicketLength)
                return IrreversibleModificationResult<PskSessionTicket>.Empty;

            var ticketId = new Guid(ticket.GetBytes());

            return DictionaryHelpers.GetValueOrEmpty<Guid, PskSessionTicket>(m_aServerSessionTicketMemoryCacheOfCreatedTickets, ticketId);
        }

        /// <summary>
        /// Release all resources taken by this <see cref="IServerPskService" />
        /// </summary>
        public void Dispose()
        {
            // The method is idempotent, so the inner service is disposed at most once even when
            // the wrapper disposes it too.
            if (m_disposed)
                return;

            Dispose(true);
            m_disposed = true;
        }

        /// <summary>
        /// Release all resources taken by this <see cref="IServerPskService" />
        /// </summary>
        protected virtual void Dispose(bool v)
        {            
            m_pskSessionTicketService.Dispose();
        }

        private void ThrowIfDisposed()
        {
            if (m_disposed)
            {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }

        private bool m_disposed;
        private readonly IPskSessionTicketVerifierAndCreator m_pskSessionTicketService;
        private readonly IRandomByteArrayGenerator m_randomBytesGeneratorEntity;
        /// <summary>Stores created tickets by their ticket identifier</summary>
        private readonly ConcurrentDictionary<Guid, PskSessionTicket> m_aServerSessionTicketMemoryCacheOfCreatedTickets;
        private int m_ticketNonceId;
    }
}
