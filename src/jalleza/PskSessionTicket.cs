using System;

namespace jalleza
{
    /// <summary>
    /// Contains a <see cref="NewSessionTicketMessage"/> created by the server together with the PSK value
    /// and the data of the original TLS session.
    /// </summary>
    internal class PskSessionTicket
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PskSessionTicket"/> class.
        /// </summary>
        /// <param name="newSessionTicket">The new session ticket.</param>
        /// <param name="tlsOriginalSessionData">The TLS original session.</param>
        /// <param name="psk">The PSK.</param>
        /// <param name="getCurrentUtcDateTimeFunc">The function to give current date time - on local computer.</param>
        /// <exception cref="ArgumentNullException">
        /// newSessionTicket
        /// or
        /// tlsOriginalSessionData
        /// or
        /// getCurrentUtcDateTimeFunc
        /// </exception>
        /// <exception cref="ArgumentException">psk</exception>
        public PskSessionTicket(NewSessionTicketMessage newSessionTicket, TlsOriginalSessionData tlsOriginalSessionData, PskValueInterlockBoundarySafeData psk, Func<DateTime> getCurrentUtcDateTimeFunc)
        {
            if (newSessionTicket == null)
                throw new ArgumentNullException("newSessionTicket");

            if (tlsOriginalSessionData == null)
                throw new ArgumentNullException("tlsOriginalSessionData");

            if (getCurrentUtcDateTimeFunc == null)
                throw new ArgumentNullException("getCurrentUtcDateTimeFunc");

            // A default struct would carry no secret, so it is rejected here rather than later
            // when the key is derived.
            if (psk.IsConstructed == false)
                throw new ArgumentException("psk");

            // The ID is the session ID followed by the hex of the ticket bytes, so every ticket
            // from one session shares the same prefix.
            Id = tlsOriginalSessionData.Id + Rebex.Net.TlsSession.ToHexString(newSessionTicket.Ticket.GetBytes());
            Ticket = newSessionTicket;
            m_psk = psk;
            GetCurrentUtcDateTimeFunc = getCurrentUtcDateTimeFunc;
            TlsOriginalSessionData = tlsOriginalSessionData;
            // The clock is read once, so the lifetime and the age below are both measured from the
            // same instant.
            DateTimeCreated = getCurrentUtcDateTimeFunc();

            // A lifetime of 0 makes the ticket expire at the moment of creation, so IsValid is
            // false right away.
            var originalTicketExpiredDateTime = DateTimeCreated.AddSeconds(newSessionTicket.TicketLifeTime);
            var expirationFromGlobalPolicy = DateTimeCreated.AddDays(MaxUtcDateOffsetForPskTicketExpirationInDays);
            // The earlier of the two times wins. A 3600 s lifetime gives creation + 1 h; any
            // lifetime over 604800 s is capped at 7 days.
            DateTimeValidTo = originalTicketExpiredDateTime < expirationFromGlobalPolicy ? originalTicketExpiredDateTime : expirationFromGlobalPolicy;
            m_lock = new PrioritylessLock();
        }

        /// <summary>
        /// Gets the unique identifier of this ticket.
        /// </summary>
        /// <remarks>
        /// Starts with <see cref="TlsOriginalSessionData.Id"/>, so that both tickets and originalSessions can be easily printed. 
        /// </remarks>
        public string Id
        {
            get
            {
                return m_id;
            }

            private set
            {
                m_id = value;
            }
        }

        /// <summary>
        /// Gets the new session ticket message.
        /// </summary>
        public NewSessionTicketMessage Ticket
        {
            get
            {
                return m_ticket;
            }

            private set
            {
                m_ticket = value;
            }
        }

        /// <summary>
        /// Gets the original session data of the first TLS handshake which resulted in this entity.
        /// </summary>
        public TlsOriginalSessionData TlsOriginalSessionData
        {
            get
            {
                return m_tlsOriginalSession;
            }

            private set
            {
                m_tlsOriginalSession = value;
            }
        }

        /// <summary>
        /// Gets the server's certificate pair used in the original TLS session.
        /// </summary>
        public CertificatePair CertificatePair
        {
            get
            {
                return TlsOriginalSessionData.CertificatePair;
            }
        }

        /// <summary>
        /// Gets the PSK value itself.
        /// </summary>
        public PskValueInterlockBoundarySafeData Psk
        {
            get
            {
                return m_psk;
            }
        }

        /// <summary>
        /// Gets the date time when this entity has been created.
        /// </summary>
        /// <value>
        /// The created UTC date time.
        /// </value>
        public DateTime DateTimeCreated
        {
            get
            {
                return m_dateTimeCreated;
            }

            private set
            {
                m_dateTimeCreated = value;
            }
        }

        /// <summary>
        /// Gets the UTC date time after which this instance of <see cref="PskSessionTicket"/> is not valid anymore.
        /// </summary>
        public DateTime DateTimeValidTo
        {
            get
            {
                return m_dateTimeValidTo;
            }

            private set
            {
                m_dateTimeValidTo = value;
            }
        }

        /// <summary>
        /// Gets the timespan which passed since the ticket was created.
        /// </summary>
        public TimeSpan TicketAge
        {
            get
            {
                var currentUtcDateTime = GetCurrentUtcDateTimeFunc();
                var ticketAgeWithoutAddedAgeYet = currentUtcDateTime - DateTimeCreated;
                return ticketAgeWithoutAddedAgeYet;
            }
        }

        /// <summary>
        /// Gets the ticket age in milliseconds with the ticket age add value added, modulo 2^32.
        /// </summary>
        public uint PskTicketAgeWithAddedAge
        {
            get
            {
                // The age is in whole milliseconds, with the add value summed in 64 bits and
                // wrapped to 32 bits. For example, an age of 1000 ms with an add of 4294967000
                // gives 4294968000 mod 2^32 = 704.
                return (uint)((ulong)((long)TicketAge.TotalMilliseconds + Ticket.TicketAgeAdd) % TwoPow32);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the TLS1.3 Session ticket has not expired yet.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // The comparison is strict, so a ticket is already invalid at exactly
                // DateTimeValidTo.
                return DateTimeValidTo > GetCurrentUtcDateTimeFunc();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this psk ticket is not valid/expired anymore.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is not valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotValid
        {
            get
            {
                return IsValid == false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this session ticket was marked as not useful anymore.
        /// </summary>
        public bool IsDestroyed
        {
            get
            {
                // "Destroyed" means the lock was taken once by TryNotFullyConsumed; nothing shown
                // here ever releases it.
                return m_lock.IsEntered;
            }
        }

        /// <summary>
        /// Marks session ticket as fully consumed - never to be used again.
        /// </summary>
        /// <returns><c>true</c> if this call marked the ticket; <c>false</c> if it was already marked.</returns>
        public bool TryNotFullyConsumed()
        {
            // The first caller gets true and every later call gets false, so at most one consumer
            // can claim the ticket.
            return m_lock.TryLock();
        }

        /// <summary>
        /// Returns a string describing this ticket.
        /// </summary>
        public override string ToString()
        {
            return Fmt.S("Id: {0}, CreationDate: {1}, ValidTo: {2}", Id, DateTimeCreated, DateTimeValidTo);
        }

        private string m_id;
        private NewSessionTicketMessage m_ticket;
        private TlsOriginalSessionData m_tlsOriginalSession;
        [SensitiveData]
        private PskValueInterlockBoundarySafeData m_psk;
        [SensitiveData]
        private DateTime m_dateTimeCreated;
        [SensitiveData]
        private DateTime m_dateTimeValidTo;
        private readonly Func<DateTime> GetCurrentUtcDateTimeFunc;
        private readonly PrioritylessLock m_lock;

        public const long TwoPow32 = 4294967296;
        // 7 days as defined by TLS1.3 specification.
        public const int MaxUtcDateOffsetForPskTicketExpirationInDays = 7;
    }
}
