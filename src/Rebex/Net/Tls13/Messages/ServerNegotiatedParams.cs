/*
 * Bundles the server's negotiation results into a pseudo message with no wire content, which
 * visitors handle through VisitServerNegotiatedParams. The results are the version, cipher suite
 * and its hash, the client's key share, an optional resumption ticket, shared signature
 * algorithms, SNI, chosen certificate chains and application protocol. It owns a collection of key
 * exchanges that callers add and look up by named group, and disposing clears that collection.
 * Client certificate decisions are delegated to the ServerHandshakeStart it holds.
 */
namespace Rebex.Net.Tls13.Messages
{
	using System;
	using System.Collections.Generic;

	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography;

	internal class ServerNegotiatedParams : TlsMessage
	{
		public const string Label = "ServerNegotiatedParams";

		/// <summary>
		/// Starts empty; filled only through AddKeyExchange and emptied by ClearKeyExchanges or
		/// Dispose.
		/// </summary>
		private readonly KeyExchangeCollection keyExchanges;
		private readonly HashingAlgorithmId cipherSuiteHashAlgorithmId;
		/// <summary>
		/// Must be non-null for the two client certificate methods, which call into it; Dispose
		/// leaves it alone.
		/// </summary>
		private readonly ServerHandshakeStart startPseudoMessage;

		[NotNullOrDefault]
		private Option<SniExtension> sniExtension;
		[NotNullOrDefault]
		private LowLevelArray<CertificateChain> selectedCertificates;

		private readonly string applicationProtocol;
		private readonly ProtocolVersion version;
		private readonly StandardCipherSuite cipherSuite;
		[NotNullOrDefault]
		private Option<IKeyShareEntry> clientKeyShare;
		[NotNullOrDefault]
		private Option<IPskSessionTicket> selectedPskSessionTicket;
		[NotNullOrDefault]
		private LowLevelArray<SignatureScheme> commonSignatureAlgorithms;
		[NotNullOrDefault]
		private LowLevelArray<SignatureScheme> commonSignatureAlgorithmsCert;

		public ServerNegotiatedParams(
			ProtocolVersion selectedVersion,
			StandardCipherSuite selectedCipherSuite,
			HashingAlgorithmId cipherSuiteHashAlgorithmId,
			Option<IKeyShareEntry> clientKeyShare,
			Option<IPskSessionTicket> selectedPskSessionTicket,
			LowLevelArray<SignatureScheme> commonSignatureAlgorithms,
			LowLevelArray<SignatureScheme> commonSignatureAlgorithmsCert,
			ServerHandshakeStart startPseudoMessage,
			Option<SniExtension> sniExtension,
			LowLevelArray<CertificateChain> selectedCertificates,
			string selectedApplicationProtocol)
		{
			this.version = selectedVersion;
			this.cipherSuite = selectedCipherSuite;
			this.clientKeyShare = clientKeyShare;
			this.selectedPskSessionTicket = selectedPskSessionTicket;
			this.commonSignatureAlgorithms = commonSignatureAlgorithms;
			this.commonSignatureAlgorithmsCert = commonSignatureAlgorithmsCert;

			this.keyExchanges = new KeyExchangeCollection();
			this.cipherSuiteHashAlgorithmId = cipherSuiteHashAlgorithmId;
			this.startPseudoMessage = startPseudoMessage;
			this.sniExtension = sniExtension;
			this.selectedCertificates = selectedCertificates;
			// A null protocol is stored as an empty string, so ApplicationProtocol never returns
			// null.
			this.applicationProtocol = selectedApplicationProtocol ?? string.Empty;
		}

		public ProtocolVersion SelectedVersion
		{
			get
			{
				this.ThrowIfDisposed();
				return this.version;
			}
		}

		public StandardCipherSuite SelectedCipherSuite
		{
			get
			{
				this.ThrowIfDisposed();
				return this.cipherSuite;
			}
		}

		public Option<IKeyShareEntry> ClientKeyShare
		{
			get
			{
				this.ThrowIfDisposed();
				return this.clientKeyShare;
			}
		}

		public NamedGroup SelectedNamedGroup
		{
			get
			{
				this.ThrowIfDisposed();
				// Yields the group of the client key share, or NamedGroup.None when no key share
				// is held.
				return this.ClientKeyShare.MapOrElse(x => x.Group, () => NamedGroup.None);
			}
		}

		public Option<IPskSessionTicket> SelectedPskSessionTicket
		{
			get
			{
				this.ThrowIfDisposed();
				return this.selectedPskSessionTicket;
			}
		}

		/// <summary>
		/// True exactly when SelectedPskSessionTicket holds a value, which makes
		/// ShouldRequestClientCertificate return false.
		/// </summary>
		public bool HasSelectedPskSessionTicket
		{
			get
			{
				this.ThrowIfDisposed();
				return this.SelectedPskSessionTicket.HasValue;
			}
		}

		public LowLevelArray<SignatureScheme> MatchingSignatureAlgorithms
		{
			get
			{
				this.ThrowIfDisposed();
				return this.commonSignatureAlgorithms;
			}
		}

		public LowLevelArray<SignatureScheme> MatchingCertificateSignatureAlgorithms
		{
			get
			{
				this.ThrowIfDisposed();
				return this.commonSignatureAlgorithmsCert;
			}
		}

		public override string GetMessageLabel()
		{
			this.ThrowIfDisposed();
			return Label;
		}

		public override bool IsPseudoMessage
		{
			get
			{
				this.ThrowIfDisposed();
				return true;
			}
		}

		public IEnumerable<IKeyExchange> KeyExchanges
		{
			get
			{
				this.ThrowIfDisposed();
				return this.keyExchanges.Items;
			}
		}

		public HashingAlgorithmId CipherSuiteHashAlgorithmId
		{
			get
			{
				this.ThrowIfDisposed();
				return this.cipherSuiteHashAlgorithmId;
			}
		}

		public ServerHandshakeStart StartPseudoMessage
		{
			get
			{
				this.ThrowIfDisposed();
				return this.startPseudoMessage;
			}
		}

		public Option<SniExtension> SniExtension
		{
			get
			{
				this.ThrowIfDisposed();
				return this.sniExtension;
			}
		}

		public LowLevelArray<CertificateChain> SelectedCertificates
		{
			get
			{
				this.ThrowIfDisposed();
				return this.selectedCertificates;
			}
		}

		public string ApplicationProtocol
		{
			get
			{
				this.ThrowIfDisposed();
				return this.applicationProtocol;
			}
		}

		/// <summary>
		/// A selected PSK ticket suppresses the request outright; otherwise the answer follows the
		/// start message's policy (Allow or Require).
		/// </summary>
		public virtual bool ShouldRequestClientCertificate()
		{
			this.ThrowIfDisposed();
			return !this.HasSelectedPskSessionTicket &&
			       this.StartPseudoMessage.IsClientCertificateRequested();
		}

		/// <summary>
		/// Unlike the method above, this ignores any selected PSK ticket and reports only whether
		/// the policy is Require.
		/// </summary>
		public virtual bool IsClientCertificateRequired()
		{
			this.ThrowIfDisposed();
			return this.StartPseudoMessage.IsClientCertificateRequired();
		}

		public void AddKeyExchange(IKeyExchange keyExchange)
		{
			this.ThrowIfDisposed();
			this.keyExchanges.Add(keyExchange);
		}

		public IKeyExchange GetKeyExchange(NamedGroup group)
		{
			this.ThrowIfDisposed();
			return this.keyExchanges.Get(group);
		}

		public bool ContainsKeyExchange(NamedGroup group)
		{
			this.ThrowIfDisposed();
			return this.keyExchanges.Contains(group);
		}

		public void ClearKeyExchanges()
		{
			this.ThrowIfDisposed();
			this.keyExchanges.Clear();
		}

		/// <summary>
		/// Zero, since as a pseudo message it contributes no content bytes.
		/// </summary>
		protected override int GetContentLength()
		{
			return 0;
		}

		protected override HandshakeType GetHandshakeType()
		{
			return HandshakeType.NegotiatedParams;
		}

		protected override ProcessingResult<MessageAction> Accept(IMessageVisitor visitor)
		{
			return visitor.VisitServerNegotiatedParams(this);
		}

		protected override void Dispose(bool disposing)
		{
			// Only a disposing call clears the key exchanges; certificates, tickets and the start
			// message are not disposed here.
			if (disposing)
			{
				this.ClearKeyExchanges();
			}
		}
	}
}
