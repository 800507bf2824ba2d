using System;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// Aggregates a <see cref="PskSessionTicket"/> and the early data <see cref="KeySchedule"/> derived from it.
    /// </summary>
    /// <seealso cref="PskSessionTicket"/>
    /// <seealso cref="KeySchedule"/>
    internal sealed class PskTicketWithKeySchedule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PskTicketWithKeySchedule"/> class.
        /// </summary>
        /// <param name="sessionTicket">The session ticket.</param>
        /// <param name="keyScheduleResult">The key schedule result.</param>
        /// <exception cref="ArgumentNullException">If passed data are not sufficient to create <see cref="PskTicketWithKeySchedule"/> instance.</exception>
        /// <exception cref="ArgumentException">If the key schedule is not an early data key schedule.</exception>
        public PskTicketWithKeySchedule(PskSessionTicket sessionTicket, KeySchedule keyScheduleResult)
        {
            if (sessionTicket == null)
                throw new ArgumentNullException("sessionTicket");

            if (keyScheduleResult == null)
                throw new ArgumentNullException("keyScheduleResult");

            // Only early-data key schedules are accepted, because resumption starts at the
            // early-secret stage.
            if (keyScheduleResult.KeyScheduleType != Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType.EarlyData)
                throw new ArgumentException("keyScheduleResult");

            PskSessionData = sessionTicket;
            KeySchedule = keyScheduleResult;
        }

        /// <summary>
        /// Gets the session ticket, identified by <see cref="PskSessionTicket.Id" />
        /// </summary>
        public PskSessionTicket PskSessionData
        {
            get
            {
                return m_pskSessionData;
            }

            private set
            {
                m_pskSessionData = value;
            }
        }

        /// <summary>
        /// Gets the Hash algorithm id of the original session of the ticket.
        /// </summary>
        public HashingAlgorithmId RequiredHashAlgorithmId
        {
            get
            {
                return PskSessionData.TlsOriginalSessionData.HashingAlgorithmId;
            }
        }

        /// <summary>
        /// Gets the key schedule derived from the ticket.
        /// </summary>
        public KeySchedule KeySchedule
        {
            get
            {
                return m_keySchedule;
            }

            private set
            {
                m_keySchedule = value;
            }
        }

        /// <summary>
        /// Clears the key schedule entry.
        /// </summary>
        public void ClearKeyScheduleEntry()
        {
            // This disposes the key schedule's entry, but the schedule object itself stays
            // referenced here.
            KeySchedule.GetKeyScheduleEntry().Dispose();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return Fmt.Ex("PskTicketWithKeySchedule: RequiredHashAlgorithmId: {0}, SessionTicket: {1}", RequiredHashAlgorithmId, PskSessionData);
        }

        private PskSessionTicket m_pskSessionData;
        private KeySchedule m_keySchedule;
    }
}
