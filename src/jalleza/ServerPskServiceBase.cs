using System;
using System.Collections.Concurrent;

namespace jalleza
{
    /// <summary>
    /// Abstract base for all of <see cref="IServerPskService"/> wrappers,
    /// which forwards calls to the underlying service.
    /// </summary>
    internal abstract class ServerPskServiceBase : IServerPskService, IPskSessionTicketStore, IPskSessionTicketVerifierAndCreator, IDisposable
    {
        private readonly IServerPskService m_serverPskServiceImpl;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerPskServiceBase"/> class.
        /// </summary>
        /// <param name="serverPskServiceImpl">The underlying <see cref="IServerPskService"/> implementation capable of creating and verifying 1.3 PSK session tickets.</param>
        /// <exception cref="ArgumentNullException">If underlying PskService is not provided. </exception>
        protected ServerPskServiceBase(IServerPskService serverPskServiceImpl)
        {
            if (serverPskServiceImpl == null)
            {
                throw new ArgumentNullException("serverPskServiceImpl");
            }

            m_serverPskServiceImpl = serverPskServiceImpl;
        }

        /// <summary>
        /// Forwards the call to the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public virtual PskSessionTicket CreatePskTicket(NewSessionTicketMessage newSessionTicket, KeySchedule keySchedule, TlsOriginalSessionData originalSessionData)
        {
            return m_serverPskServiceImpl.CreatePskTicket(newSessionTicket, keySchedule, originalSessionData);
        }

        /// <summary>
        /// Forwards the call to the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public virtual ItemList<PskTicketWithKeySchedule> CreateKeySchedules(ItemList<PskSessionTicket> pskSessionTickets, ImmutableArray<byte> messagesSentAndReceived, OptionalTlsExtensions optionalTlsExtensions)
        {
            return m_serverPskServiceImpl.CreateKeySchedules(pskSessionTickets, messagesSentAndReceived, optionalTlsExtensions);
        }

        /// <summary>
        /// Forwards the call to the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public virtual PskSessionTicket CreatePskTicketDataOrNull(TlsOriginalSessionData tlsOriginalSessionData, KeySchedule keySchedule)
        {
            return m_serverPskServiceImpl.CreatePskTicketDataOrNull(tlsOriginalSessionData, keySchedule);
        }

        /// <summary>
        /// Forwards the call to the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public virtual PskSessionTicket CreatePskTicketDataOrNull(TlsOriginalSessionData tlsOriginalSessionData, KeySchedule keySchedule, OuterServiceRequest outerServiceRequest)
        {
            return m_serverPskServiceImpl.CreatePskTicketDataOrNull(tlsOriginalSessionData, keySchedule, outerServiceRequest);
        }

        /// <summary>
        /// Forwards the call to the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public virtual IrreversibleModificationResult<PskSessionTicket> TryTakePskSessionTicket(ImmutableArray<byte> ticket)
        {
            return m_serverPskServiceImpl.TryTakePskSessionTicket(ticket);
        }

        /// <summary>
        /// Forwards the call to the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public IrreversibleModificationResult<PskSessionTicket> FindPskSessionTicket(ImmutableArray<byte> ticket)
        {
            // This is not virtual, unlike its siblings, so wrappers cannot intercept lookups.
            return m_serverPskServiceImpl.FindPskSessionTicket(ticket);
        }

        /// <summary>
        /// Gets the memory cache of the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public virtual ConcurrentDictionary<Guid, PskSessionTicket> ServerSessionTicketsInMemoryCache
        {
            get
            {
                return m_serverPskServiceImpl.ServerSessionTicketsInMemoryCache;
            }
        }

        /// <summary>
        /// Release all resources taken by this wrapper and the underlying <see cref="IServerPskService"/>.
        /// </summary>
        public void Dispose()
        {
            // The derived class cleans up first, so the caching wrapper stops its background task
            // before the inner service is disposed.
            Dispose(true);
            m_serverPskServiceImpl.Dispose();
        }

        /// <summary>
        /// Dispose all resources at derived class levels.
        /// </summary>
        /// <param name="v">if set to <c>true</c>, called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool v)
        {
        }
    }
}
