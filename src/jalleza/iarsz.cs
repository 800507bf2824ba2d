using System;
using System.Collections.Generic;

namespace jalleza
{
	/// <summary>
	/// Deserializer of the TLS handshake messages.
	/// </summary>
	internal class iarsz : gcmvo<scqns>
	{
		/// <summary>
		/// The deserializers.
		/// </summary>
		private readonly Dictionary<bqrsw, mcssx> deserializers;

		/// <summary>
		/// The Certificate deserializer.
		/// </summary>
		private readonly mcssx certificateDeserializer;

		/// <summary>
		/// The CertificateRequest deserializer.
		/// </summary>
		private readonly mcssx certificateRequestDeserializer;

		/// <summary>
		/// The CertificateVerify deserializer.
		/// </summary>
		private readonly mcssx certificateVerifyDeserializer;

		/// <summary>
		/// The ClientHello deserializer.
		/// </summary>
		private readonly mcssx clientHelloDeserializer;

		/// <summary>
		/// The EncryptedExtensions deserializer.
		/// </summary>
		private readonly mcssx encryptedExtensionsDeserializer;

		/// <summary>
		/// The EndOfEarlyData deserializer.
		/// </summary>
		private readonly mcssx endOfEarlyDataDeserializer;

		/// <summary>
		/// The KeyUpdate deserializer.
		/// </summary>
		private readonly mcssx keyUpdateDeserializer;

		/// <summary>
		/// The NewSessionTicket deserializer.
		/// </summary>
		private readonly mcssx newSessionTicketDeserializer;

		/// <summary>
		/// The ServerHello deserializer.
		/// </summary>
		private readonly mcssx serverHelloDeserializer;

		/// <summary>
		/// The Finished deserializer.
		/// </summary>
		private readonly mcssx finishedDeserializer;

		/// <summary>
		/// Initializes a new instance of the <see cref="jalleza.iarsz"/> class.
		/// </summary>
		/// <param name="deserializers">The deserializers.</param>
		/// <param name="extensionMessagesRules">The extension messages rules.</param>
		/// <param name="bigEndiandReaderPool">The pool of <see cref="yqgfp"/>.</param>
		/// <exception cref="ArgumentNullException">deserializers</exception>
		public iarsz(Dictionary<bqrsw, mcssx> deserializers, tfkoe extensionMessagesRules, zriid bigEndiandReaderPool) : base(extensionMessagesRules, bigEndiandReaderPool)
		{
			// Every handshake type below must be a key in the dictionary, or the indexer throws
			// KeyNotFoundException while the object is being built.
			if (deserializers == null)
			{
				throw new ArgumentNullException("deserializers");
			}

			this.deserializers = deserializers;
			this.certificateDeserializer = this.deserializers[bqrsw.pimsi];
			this.certificateRequestDeserializer = this.deserializers[bqrsw.pvefz];
			this.certificateVerifyDeserializer = this.deserializers[bqrsw.zkuir];
			this.clientHelloDeserializer = this.deserializers[bqrsw.diwkx];
			this.encryptedExtensionsDeserializer = this.deserializers[bqrsw.gorbu];
			this.endOfEarlyDataDeserializer = this.deserializers[bqrsw.wgwoh];
			this.keyUpdateDeserializer = this.deserializers[bqrsw.zgapm];
			this.newSessionTicketDeserializer = this.deserializers[bqrsw.tdeuv];
			this.serverHelloDeserializer = this.deserializers[bqrsw.zttkw];
			this.finishedDeserializer = this.deserializers[bqrsw.xuoxi];
		}

		/// <summary>
		/// Deserializes the TLS handshake message.
		/// </summary>
		/// <param name="reader">The reader with the message body.</param>
		/// <param name="header">The handshake message header.</param>
		/// <returns>The deserialized TLS handshake message.</returns>
		protected override scqns pderq(yqgfp reader, vtodc header)
		{
			// Common types go through cached fields so the dictionary lookup is skipped; any other
			// type falls back to the dictionary and throws KeyNotFoundException if it is not
			// registered.
			switch (header.ydeyk)
			{
				case bqrsw.pimsi:
					return this.certificateDeserializer.lcqsz(reader, header);
				case bqrsw.pvefz:
					return this.certificateRequestDeserializer.lcqsz(reader, header);
				case bqrsw.zkuir:
					return this.certificateVerifyDeserializer.lcqsz(reader, header);
				case bqrsw.diwkx:
					return this.clientHelloDeserializer.lcqsz(reader, header);
				case bqrsw.gorbu:
					return this.encryptedExtensionsDeserializer.lcqsz(reader, header);
				case bqrsw.wgwoh:
					return this.endOfEarlyDataDeserializer.lcqsz(reader, header);
				case bqrsw.zgapm:
					return this.keyUpdateDeserializer.lcqsz(reader, header);
				case bqrsw.tdeuv:
					return this.newSessionTicketDeserializer.lcqsz(reader, header);
				case bqrsw.zttkw:
					return this.serverHelloDeserializer.lcqsz(reader, header);
				case bqrsw.xuoxi:
					return this.finishedDeserializer.lcqsz(reader, header);
				default:
					return this.deserializers[header.ydeyk].lcqsz(reader, header);
			}
		}
	}
}
