/*
 * Carries the server's handshake parameters as a pseudo message with no wire content (content
 * length 0), which visitors handle through VisitServerHandshakeStart. It answers whether a client
 * certificate should be asked for or demanded by reading the certificate policy in the optional
 * TLS parameters. When those parameters are absent, both answers are false.
 */
namespace Rebex.Net.Tls13.Messages
{
	using System;

	// Pseudo message that starts the server handshake.
	internal class ServerHandshakeStart : TlsMessage
	{
		private const string Label = "ServerHandshakeStart";

		/// <summary>
		/// Set once in the constructor, which rejects null, so the getter never hands out null.
		/// </summary>
		private readonly HandshakeParameters handshakeSettings;

		public ServerHandshakeStart(HandshakeParameters handshakeSettings)
		{
			if (handshakeSettings == null) throw new ArgumentNullException(nameof(handshakeSettings));

			this.handshakeSettings = handshakeSettings;
		}

		public HandshakeParameters HandshakeSettings
		{
			get
			{
				this.ThrowIfDisposed();
				return this.handshakeSettings;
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

		/// <summary>
		/// True for both AllowClientCertificate and RequireClientCertificate, unlike
		/// IsClientCertificateRequired, which accepts only the latter.
		/// </summary>
		public virtual bool IsClientCertificateRequested()
		{
			this.ThrowIfDisposed();
			bool clientCertificate =
				this.HandshakeSettings.TlsParameters.MapOrElse(x => x.CertificatePolicy == TlsCertificatePolicy.AllowClientCertificate
				                                                  || x.CertificatePolicy == TlsCertificatePolicy.RequireClientCertificate,
					() => false);
			return clientCertificate;
		}

		public virtual bool IsClientCertificateRequired()
		{
			this.ThrowIfDisposed();
			bool clientCertificate =
				this.HandshakeSettings.TlsParameters.MapOrElse(x => x.CertificatePolicy == TlsCertificatePolicy.RequireClientCertificate,
					() => false);
			return clientCertificate;
		}

		protected override int GetContentLength()
		{
			return 0;
		}

		protected override HandshakeType GetHandshakeType()
		{
			return HandshakeType.StartPseudoMessage;
		}

		protected override ProcessingResult<MessageAction> Accept(IMessageVisitor visitor)
		{
			return visitor.VisitServerHandshakeStart(this);
		}

		protected override void Dispose(bool disposing)
		{
			// Nothing to do.
		}
	}
}
