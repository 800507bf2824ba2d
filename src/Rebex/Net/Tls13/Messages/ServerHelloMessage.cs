/*
 * Represents a ServerHello, or a HelloRetryRequest when its random equals the fixed retry value.
 * It also acts as the extension negotiator by forwarding every extension member to the wrapped
 * negotiator after a disposed check. The retry flag, the downgrade flag (random ending with the
 * TLS 1.2 or 1.1 sentinel) and key-share presence are computed once in the constructor. Extensions
 * added afterwards therefore do not change HasKeyShareExtension. Disposing the message also
 * disposes that negotiator.
 */
namespace Rebex.Net.Tls13.Messages
{
	using System;
	using System.Collections.Generic;

	using B = System.Byte;

	// ReSharper disable All

	internal class ServerHelloMessage : TlsMessage, IExtensionNegotiator, IDisposable
	{
		public const string HelloMessageLabel = "ServerHello";

		public const string HelloRetryRequestLabel = "HelloRetryRequest";

		//FIELDS

		private readonly bool isHelloRetryRequest;

		private readonly ProtocolVersion version;

		[NotNullOrDefault]
		private LowLevelArray<B> random;

		[NotNullOrDefault]
		private LowLevelArray<B> legacySessionIdEcho;
		private readonly ushort cipherSuite;
		private readonly byte legacyCompressionMethod;

		private readonly bool isDowngrade;
		private readonly bool keyShare;

		private IExtensionNegotiator extensions;

		public ServerHelloMessage(
			TlsHeader header,
			ProtocolVersion legacyVersion,
			LowLevelArray<B> random,
			LowLevelArray<B> legacySessionIdEcho,
			B legacyCompressionMethod,
			ushort cipherSuite,
			IExtensionNegotiator extensions)
			: base(header)
		{
			if (extensions == null) throw new ArgumentNullException(nameof(extensions));
			if (extensions == null) throw new ArgumentNullException(nameof(extensions));
			// A null header is allowed, which is what the second constructor passes; a non-null
			// header must be of type ServerHello.
			if (header != null && header.Type != HandshakeType.ServerHello) throw new ArgumentException(nameof(header));
			if (random.IsNull) throw new ArgumentException(nameof(random));

			this.version = legacyVersion;
			this.random = random;
			this.legacySessionIdEcho = legacySessionIdEcho;
			this.legacyCompressionMethod = legacyCompressionMethod;
			this.cipherSuite = cipherSuite;
			this.extensions = extensions;

			// A match marks the message as a HelloRetryRequest, which changes both its label and
			// what TryGetVersion returns.
			this.isHelloRetryRequest = ArrayTools.AreEqual(this.Random.ToArray(), TlsConstants.HelloRetryRequestRandom);
			// Either sentinel counts as a downgrade; this runs after random is assigned because
			// the sentinel checks read it through the Random property.
			this.isDowngrade = this.HasTls12DowngradeSentinel() || this.HasTls11DowngradeSentinel();
			this.keyShare = this.extensions.Contains(ExtensionType.KeyShare);
		}

		public ServerHelloMessage(
			ProtocolVersion legacyVersion,
			LowLevelArray<B> random,
			LowLevelArray<B> legacySessionId,
			ushort cipherSuite,
			B legacyCompressionMethod,
			IExtensionNegotiator extensions)
			: this(null, legacyVersion, random, legacySessionId, legacyCompressionMethod, cipherSuite, extensions)
		{
		}

		// PROPERTIES

		public ProtocolVersion LegacyVersion
		{
			get
			{
				this.ThrowIfDisposed();
				return this.version;
			}
		}

		public LowLevelArray<B> Random
		{
			get
			{
				this.ThrowIfDisposed();
				return this.random;
			}
		}

		public LowLevelArray<B> LegacySessionIdEcho
		{
			get
			{
				this.ThrowIfDisposed();
				return this.legacySessionIdEcho;
			}
		}

		public ushort CipherSuite
		{
			get
			{
				this.ThrowIfDisposed();
				return this.cipherSuite;
			}
		}

		public Byte LegacyCompressionMethod
		{
			get
			{
				this.ThrowIfDisposed();
				return this.legacyCompressionMethod;
			}
		}

		public IEnumerable<Extension> Extensions
		{
			get
			{
				this.ThrowIfDisposed();
				return this.extensions.Extensions;
			}
		}

		public Option<Extension> OmitableExtension
		{
			get
			{
				this.ThrowIfDisposed();
				return this.extensions.OmitableExtension;
			}
		}

		public int TlsExtensionCount
		{
			get
			{
				this.ThrowIfDisposed();
				return this.extensions.TlsExtensionCount;
			}
		}

		public Option<Extension> GetTlsExtensionFor(ExtensionType extensionType)
		{
			this.ThrowIfDisposed();
			return this.extensions.GetTlsExtensionFor(extensionType);
		}

		public int GetExtensionsDataLength()
		{
			this.ThrowIfDisposed();
			return this.extensions.GetExtensionsDataLength();
		}

		public bool Contains(ExtensionType extensionType)
		{
			this.ThrowIfDisposed();
			return this.extensions.Contains(extensionType);
		}

		public void AddExtension(Extension extension)
		{
			this.ThrowIfDisposed();
			this.extensions.AddExtension(extension);
		}

		public void ClearExtensions()
		{
			this.ThrowIfDisposed();
			this.extensions.ClearExtensions();
		}

		public virtual bool IsHrrMessage
		{
			get
			{
				this.ThrowIfDisposed();
				return this.isHelloRetryRequest;
			}
		}

		public bool HasKeyShareExtension
		{
			get
			{
				this.ThrowIfDisposed();
				return this.keyShare;
			}
		}

		// METHODS

		public virtual bool IsDowngrade()
		{
			this.ThrowIfDisposed();
			return this.isDowngrade;
		}

		public bool HasTls12DowngradeSentinel()
		{
			this.ThrowIfDisposed();
			return this.RandomEndsWith((LowLevelArray<B>)TlsConstants.Tls12DowngradeSentinel);
		}

		public bool HasTls11DowngradeSentinel()
		{
			this.ThrowIfDisposed();
			return this.RandomEndsWith((LowLevelArray<B>)TlsConstants.Tls11DowngradeSentinel);
		}

		/// <summary>
		/// Only a plain ServerHello that has no supported_versions extension and no downgrade
		/// sentinel yields its legacy version; every other case returns None.
		/// </summary>
		public override Option<ProtocolVersion> TryGetVersion()
		{
			this.ThrowIfDisposed();
			return this.IsHrrMessage || this.IsDowngrade() || this.Contains(ExtensionType.SupportedVersions)
				? Option<ProtocolVersion>.None
				: Option.Some<ProtocolVersion>(this.LegacyVersion);
		}

		public override string GetMessageLabel()
		{
			this.ThrowIfDisposed();
			return this.IsHrrMessage ? HelloRetryRequestLabel : HelloMessageLabel;
		}

		public override string ToString()
		{
			this.ThrowIfDisposed();
			// The text form comes from decoding the extensions through TlsMessageFactory with a
			// Tls13CaHandlerProvider, not from the fields directly.
			return TlsMessageFactory.DecodeExtensions(this, new Tls13CaHandlerProvider()).ToString();
		}

		protected override ProcessingResult<MessageAction> Accept(IMessageVisitor visitor)
		{
			return visitor.VisitServerHello(this);
		}

		/// <summary>
		/// The sum counts the version (2), the random, the session id with its one-byte length,
		/// cipher suite and compression (2+1), and the two-byte extensions length prefix plus the
		/// extension data. Example with a 32-byte random, a 32-byte session id and E bytes of
		/// extensions: 2+32+1+32+2+1+2+E = 72+E.
		/// </summary>
		protected override int GetContentLength()
		{
			// length of, version, random, sessionIdEcho, cipherSuite, methodCompression, ekstsCount, extsData
			int len = 2 + this.Random.Length +
			          1 + this.LegacySessionIdEcho.Length +

			          2 + 1 +

			          2 + this.GetExtensionsDataLength();

			return len;
		}

		protected override HandshakeType GetHandshakeType()
		{
			return HandshakeType.ServerHello;
		}

		protected override void Dispose(bool disposing)
		{
			// Read into a local so the null check and the Dispose call see the same reference.
			var localExtensions = this.extensions;

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (disposing && localExtensions != null)
			{
				localExtensions.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Compares the last suffix.Length bytes of the random with the suffix; for example, a
		/// 32-byte random and an 8-byte suffix compare bytes 24..31.
		/// </summary>
		private bool RandomEndsWith(LowLevelArray<B> suffix)
		{
			int length = suffix.Length;
			int offset = this.Random.Length - length;
			return ArrayTools.AreRangesEqual(this.Random.ToArray(), offset, suffix.ToArray(), 0, length);
		}
	}
}
