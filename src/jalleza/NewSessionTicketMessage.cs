using System;
using System.Collections.Immutable;
namespace jalleza
{
    /// <summary>
    /// NewSessionTicket message resulting from successful TLS1.3 handshake.
    /// </summary>
    internal class NewSessionTicketMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewSessionTicketMessage"/> class.
        /// </summary>
        /// <param name="ticketLifeTime">Lifetime of the ticket in seconds</param>
        /// <param name="ticketAgeAdd">Value added to the ticket age</param>
        /// <param name="ticketNonce">Nonce for the ticket</param>
        /// <param name="ticket">Ticket identifier.</param>
        public NewSessionTicketMessage(uint ticketLifeTime, uint ticketAgeAdd, ImmutableArray<byte> ticketNonce, ImmutableArray<byte> ticket)
        {
            // An empty ticket has nothing to identify the session by. The nonce may be empty and
            // is not checked.
            if (ticket.IsEmpty)
                throw new ArgumentException("ticket");

            TicketLifeTime = ticketLifeTime;
            TicketAgeAdd = ticketAgeAdd;
            TicketNonce = ticketNonce;
            Ticket = ticket;
        }

        /// <summary>
        /// Gets the ticket lifetime in seconds.
        /// </summary>
        public uint TicketLifeTime
        {
            get
            {
                return m_ticketLifeTime;
            }
            // The setters are private, so the message cannot change after it is built.
            private set { m_ticketLifeTime = value; }
        }

        /// <summary>
        /// Gets a random per ticket value which is added to the ticket age sent by the client.
        /// </summary>
        public uint TicketAgeAdd
        {
            get
            {
                return m_ticketAgeAdd;
            }

            private set
            {
                m_ticketAgeAdd = value;
            }
        }

        /// <summary>
        /// Gets the unique per ticket nonce value.
        /// </summary>
        public ImmutableArray<byte> TicketNonce
        {
            get
            {
                return m_ticketNonce;
            }

            private set
            {
                m_ticketNonce = value;
            }
        }

        /// <summary>
        /// Gets the ticket which identifies the session ticket.
        /// </summary>
        public ImmutableArray<byte> Ticket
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

        private uint m_ticketLifeTime;
        private uint m_ticketAgeAdd;
        private ImmutableArray<byte> m_ticketNonce;
        private ImmutableArray<byte> m_ticket;
    }
}
