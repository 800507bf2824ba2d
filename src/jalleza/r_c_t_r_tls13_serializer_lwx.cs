using System;
using System.Collections.Generic;

namespace jalleza
{
	/// <summary>
	/// Serializer of the TLS handshake messages.
	/// </summary>
	internal abstract class wlwgp<T0> : tzkix where T0 : scqns
	{
		/// <summary>
		/// Serializes the body of the TLS handshake message.
		/// </summary>
		/// <param name="stream">The write stream.</param>
		/// <param name="message">The TLS handshake message.</param>
		protected abstract void bftyz(SshBuffer stream, T0 message);

		/// <summary>
		/// Serializes the TLS handshake message.
		/// </summary>
		/// <param name="message">The TLS handshake message.</param>
		/// <returns>The serialized TLS handshake message.</returns>
		public holxl<byte> dbzab(scqns message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("obj");
			}

			// The exact runtime type must match T0; a subclass of T0 is rejected as well.
			if (message.GetType() != typeof(T0))
			{
				throw new ArgumentException("obj");
			}

			SshBuffer stream = iakhx.fyfhv.kdzgu();
			try
			{
				// The header is written from the message's own header, so its length field must
				// already match the body that bftyz writes.
				this.gbsyz(stream, message.qtcjs);
				var typedMessage = (T0)(object)message;
				this.bftyz(stream, typedMessage);
				return stream.agdby();
			}
			finally
			{
				// The stream is always disposed, even when serialization throws; the output is
				// taken out before that.
				if (stream != null)
				{
					((IDisposable)stream).Dispose();
				}
			}
		}

		/// <summary>
		/// Serializes the header of the TLS handshake message.
		/// </summary>
		/// <param name="stream">The write stream.</param>
		/// <param name="header">The header.</param>
		protected virtual void gbsyz(SshBuffer stream, vtodc header)
		{
			// Writes the 1-byte type and then the 3-byte body length, the same layout that afikr
			// reads.
			stream.zpmsz((byte)header.ydeyk);
			ofmxc.fpuci(stream, header.zsuhn);
		}

		/// <summary>
		/// Serializes the TLS extensions.
		/// </summary>
		/// <param name="packetStream">The write stream.</param>
		/// <param name="extensionsOwner">The counterparty's extension messages container.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// The <paramref name="packetStream" /> is <c>null</c>.
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="extensionsOwner" /> is <c>null</c>.</exception>
		protected virtual void caawv(SshBuffer packetStream, vaoeg extensionsOwner)
		{
			if (packetStream == null)
			{
				throw new ArgumentNullException("packetStream");
			}

			if (extensionsOwner == null)
			{
				throw new ArgumentNullException("extensionsOwner");
			}

			// The prefix is the byte length of the extension data, not the number of extensions; a
			// cast above 65535 would wrap silently.
			int count = extensionsOwner.naisq();
			packetStream.xgiaf((ushort)count);
			using var enumerator = extensionsOwner.gtlil.GetEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.cnjie(packetStream);
			}
		}
	}

	/// <summary>
	/// Serializer of the TLS handshake messages.
	/// </summary>
	internal class ielbl : tzkix
	{
		/// <summary>
		/// The serializers.
		/// </summary>
		private readonly Dictionary<bqrsw, tzkix> serializers;

		/// <summary>
		/// The serializer of the CertificateRequest.
		/// </summary>
		private readonly tzkix certificateRequestSerializer;

		/// <summary>
		/// The serializer of the Certificate.
		/// </summary>
		private readonly tzkix certificateSerializer;

		/// <summary>
		/// The serializer of the CertificateVerify.
		/// </summary>
		private readonly tzkix certificateVerifySerializer;

		/// <summary>
		/// The serializer of the ClientHello.
		/// </summary>
		private readonly tzkix clientHelloSerializer;

		/// <summary>
		/// The serializer of the EncryptedExtensions.
		/// </summary>
		private readonly tzkix encryptedExtensionsSerializer;

		/// <summary>
		/// The serializer of the EndOfEarlyData.
		/// </summary>
		private readonly tzkix endOfEarlyDataSerializer;

		/// <summary>
		/// The serializer of the Finished.
		/// </summary>
		private readonly tzkix finishedSerializer;

		/// <summary>
		/// The serializer of the KeyUpdate.
		/// </summary>
		private readonly tzkix keyUpdateSerializer;

		/// <summary>
		/// The serializer of the NewSessionTicket.
		/// </summary>
		private readonly tzkix newSessionTicketSerializer;

		/// <summary>
		/// The serializer of the ServerHello.
		/// </summary>
		private readonly tzkix serverHelloSerializer;

		/// <summary>
		/// Initializes a new instance of the <see cref="ielbl" /> class.
		/// </summary>
		///
		/// <param name="serializers">The serializers of the TLS handshake messages.</param>
		public ielbl(Dictionary<bqrsw, tzkix> serializers)
		{
			// No null check here; a null dictionary fails on the first indexer call with
			// NullReferenceException.
			this.serializers = serializers;
			this.certificateRequestSerializer = this.serializers[bqrsw.pvefz];
			this.certificateSerializer = this.serializers[bqrsw.pimsi];
			this.certificateVerifySerializer = this.serializers[bqrsw.zkuir];
			this.clientHelloSerializer = this.serializers[bqrsw.diwkx];
			this.encryptedExtensionsSerializer = this.serializers[bqrsw.gorbu];
			this.endOfEarlyDataSerializer = this.serializers[bqrsw.wgwoh];
			this.finishedSerializer = this.serializers[bqrsw.xuoxi];
			this.keyUpdateSerializer = this.serializers[bqrsw.zgapm];
			this.newSessionTicketSerializer = this.serializers[bqrsw.tdeuv];
			this.serverHelloSerializer = this.serializers[bqrsw.zttkw];
		}

		/// <summary>
		/// Serializes the TLS handshake message.
		/// </summary>
		///
		/// <param name="message">The TLS handshake message.</param>
		///
		/// <returns>
		/// The serialized TLS handshake message.
		/// </returns>
		public holxl<byte> dbzab(scqns message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("messsage");
			}

			// Internal control messages have no wire form and are refused.
			if (message.clhaa)
			{
				throw new ArgumentException("message");
			}

			switch (message.qtcjs.ydeyk)
			{
				case bqrsw.pvefz:
					return this.certificateRequestSerializer.dbzab(message);
				case bqrsw.pimsi:
					return this.certificateSerializer.dbzab(message);
				case bqrsw.zkuir:
					return this.certificateVerifySerializer.dbzab(message);
				case bqrsw.diwkx:
					return this.clientHelloSerializer.dbzab(message);
				case bqrsw.gorbu:
					return this.encryptedExtensionsSerializer.dbzab(message);
				case bqrsw.wgwoh:
					return this.endOfEarlyDataSerializer.dbzab(message);
				case bqrsw.xuoxi:
					return this.finishedSerializer.dbzab(message);
				case bqrsw.zgapm:
					return this.keyUpdateSerializer.dbzab(message);
				case bqrsw.tdeuv:
					return this.newSessionTicketSerializer.dbzab(message);
				case bqrsw.zttkw:
					return this.serverHelloSerializer.dbzab(message);
				default:
					// Types without a cached field are looked up in the dictionary; a missing type
					// throws KeyNotFoundException.
					return this.serializers[message.qtcjs.ydeyk].dbzab(message);
			}
		}
	}
}
