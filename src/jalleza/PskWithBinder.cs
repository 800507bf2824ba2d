using System;

namespace jalleza
{
    /// <summary>
    /// Contains a PskTicket + matching binder value of a ClientHello.
    /// </summary>
    internal class PskWithBinder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PskWithBinder"/> class.
        /// </summary>
        /// <param name="pskSessionTicket">The PSK session ticket included in this ClientHello.</param>
        /// <param name="binderValue">The binder value.</param>
        /// <param name="clientIdentityIndex">The client identity index.</param>
        /// <param name="pskKeyExchangeModes">The PSK key exchange modes.</param>
        /// <exception cref="ArgumentNullException">If <see cref="PskSessionTicket"/> is not provided.</exception>
        /// <exception cref="ArgumentException">If the binder value is empty.</exception>
        /// <exception cref="ArgumentOutOfRangeException">If ClientIdentityIndex is less than 0.</exception> 
        public PskWithBinder(PskSessionTicket pskSessionTicket, PskBinderValue binderValue, int clientIdentityIndex, PskKeyExchangeModes pskKeyExchangeModes)
        {
            if (pskSessionTicket == null)
                throw new ArgumentNullException("pskSessionTicket");

            // An empty binder would make binder verification meaningless, so it is rejected when
            // the object is built.
            if (binderValue.IsNotEmpty == false)
                throw new ArgumentException("binderValue");

            // Zero is valid because the index counts from the first identity in the ClientHello.
            if (clientIdentityIndex < 0)
                throw new ArgumentOutOfRangeException("clientIdentityIndex");

            PskSessionTicket = pskSessionTicket;
            ClientIdentityIndex = clientIdentityIndex;
            m_pskKeyExchangeModes = pskKeyExchangeModes;
            m_binderValue = binderValue;
        }

        /// <summary>
        /// Gets the <see cref="PskSessionTicket" /> to which this instance is related.
        /// </summary>
        public PskSessionTicket PskSessionTicket
        {
            get
            {
                return m_sessionTicket;
            }

            private set
            {
                m_sessionTicket = value;
            }
        }

        /// <summary>
        /// Gets the index of this client identity in the ClientHello.
        /// </summary>
        /// <value>
        /// The index of the client identity.
        /// </value>
        public int ClientIdentityIndex
        {
            get
            {
                return m_clientIdentityIndex;
            }

            private set
            {
                m_clientIdentityIndex = value;
            }
        }

        /// <summary>
        /// Gets this client's PSK key exchange modes.
        /// </summary>
        public PskKeyExchangeModes PskKeyExchangeModes
        {
            get
            {
                return m_pskKeyExchangeModes;
            }
        }

        /// <summary>
        /// Gets the PSK binder.
        /// </summary>
        public PskBinderValue Binder
        {
            get
            {
                return m_binderValue;
            }
        }

        [SensitiveData]
        private PskBinderValue m_binderValue;
        [SensitiveData]
        private PskKeyExchangeModes m_pskKeyExchangeModes;
        private PskSessionTicket m_sessionTicket;
        private int m_clientIdentityIndex;
    }
}
