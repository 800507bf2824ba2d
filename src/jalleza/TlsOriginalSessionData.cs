using System;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// Contains data of the original TLS session from which a <see cref="PskSessionTicket" /> was created.
    /// </summary>
    internal class TlsOriginalSessionData : IEquatable<TlsOriginalSessionData>
    {
        /// <summary>
        /// Format used to create the session <see cref="Id"/>.
        /// </summary>
        public const string cSessionIdFormatArgumentsModelNumber = "##{0}-{1}##";

        /// <summary>
        /// Initializes a new instance of the <see cref="TlsOriginalSessionData"/> class.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="oldTlsSocketId">The old TLS socket unique identifier.</param>
        /// <param name="endPointRole">The tls endpoint role - Client Or Server.</param>
        /// <param name="certificatePair">The certificate pair.</param>
        /// <param name="serverNames">The server names supported in the current TLS connection.</param>
        /// <param name="hashingAlgorithmId">The hashing algorithm identifier.</param>
        /// <param name="selectedPskTicket">The ticket from which the session was resumed.</param>
        /// <exception cref="ArgumentNullException">if certificatePair is not specified.</exception>
        /// <exception cref="ArgumentException">if a server name is empty, the role is not specified or the server certificate has no private key.</exception>
        public TlsOriginalSessionData(long connectionId, int? oldTlsSocketId, TlsEndpointRole endPointRole, CertificatePair certificatePair, ItemList<ServerName> serverNames, HashingAlgorithmId hashingAlgorithmId, IrreversibleModificationResult<PskSessionTicket> selectedPskTicket)
        {
            if (certificatePair == null)
                throw new ArgumentNullException("certificatePair");

            // Only names that are present are checked, so an empty list passes.
            foreach (var serverName in serverNames)
            {
                if (serverName.IsNotEmpty == false)
                    throw new ArgumentException("originalSessionServerNames");
            }

            if (endPointRole == TlsEndpointRole.NotSpecified)
                throw new ArgumentException("endPointRole");

            // A server session must hold its private key; a client session is allowed to have
            // none.
            if (endPointRole == TlsEndpointRole.Server && certificatePair.PrivateKey.IsEmpty)
                throw new ArgumentException("certificatePair");

            ConnectionId = connectionId;
            OldTlsSocketId = oldTlsSocketId;
            // The ID is built from the connection ID alone, so two instances with the same
            // connection ID are equal under Equals.
            Id = Fmt.Ex(cSessionIdFormatArgumentsModelNumber, "TLS 1.3", ConnectionId);
            CertificatePair = certificatePair;
            ServerName = serverNames;
            HashingAlgorithmId = hashingAlgorithmId;
            SelectedPskTicketOrNull = selectedPskTicket;
        }

        /// <summary>
        /// Gets the old TLS socket identifier.
        /// </summary>
        public int? OldTlsSocketId
        {
            get
            {
                return m_oldTlsSocketId;
            }

            private set
            {
                m_oldTlsSocketId = value;
            }
        }

        /// <summary>
        /// Gets the session id.
        /// </summary>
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
        /// Gets the connection id.
        /// </summary>
        public long ConnectionId
        {
            get
            {
                return m_connectionId;
            }

            private set
            {
                m_connectionId = value;
            }
        }

        /// <summary>
        /// Gets the certificate pair used in the original TLS session.
        /// </summary>
        public CertificatePair CertificatePair
        {
            get
            {
                return m_certificatePair;
            }

            private set
            {
                m_certificatePair = value;
            }
        }

        /// <summary>
        /// Gets the server names.
        /// </summary>
        public ItemList<ServerName> ServerName
        {
            get
            {
                return m_serverName;
            }

            private set
            {
                m_serverName = value;
            }
        }

        /// <summary>
        /// Gets the hashing algorithm of the original session.
        /// </summary>
        public HashingAlgorithmId HashingAlgorithmId
        {
            get
            {
                return m_hashingAlgorithmId;
            }

            private set
            {
                m_hashingAlgorithmId = value;
            }
        }

        /// <summary>
        /// Gets the PSK ticket which was used for session resumption.
        /// </summary>
        public IrreversibleModificationResult<PskSessionTicket> SelectedPskTicketOrNull
        {
            get
            {
                return m_selectedPskTicketOrNull;
            }

            private set
            {
                m_selectedPskTicketOrNull = value;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="TlsOriginalSessionData"/> is equal to this instance.
        /// </summary>
        public bool Equals(TlsOriginalSessionData other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Equality depends only on Id, so instances that differ in certificate, names or hash
            // are still equal when their connection IDs match.
            return string.Equals(Id, other.Id);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type check stops a derived instance from being equal to a base one, which
            // keeps equality symmetric.
            if (obj.GetType() != this.GetType())
                return false;

            return Equals((TlsOriginalSessionData)obj);
        }

        /// <summary>
        /// Returns a hash code for this <see cref="TlsOriginalSessionData"/>.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// The descriptor of this <see cref="TlsOriginalSessionData"/>
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Fmt.Str("SessionId: {0}", Id);
        }

        private int? m_oldTlsSocketId;
        private string m_id;
        private long m_connectionId;
        private CertificatePair m_certificatePair;
        private ItemList<ServerName> m_serverName;
        private HashingAlgorithmId m_hashingAlgorithmId;
        private IrreversibleModificationResult<PskSessionTicket> m_selectedPskTicketOrNull;
    }
}
