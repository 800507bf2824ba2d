using System;

namespace jalleza
{
	/// <summary>
	/// Deserializer of the TLS handshake messages.
	/// </summary>
	internal abstract class gcmvo<T0> : mcssx where T0 : scqns
	{
		/// <summary>
		/// Error message for an invalid length of the extensions.
		/// </summary>
		private const string InvalidExtensionsLength = "Deserializer - invalid length of the extensions.";

		/// <summary>
		/// Format for the asserted error info.
		/// </summary>
		protected const string nqdiz = "Deserializer - unexpected extension in message. {0}";

		/// <summary>
		/// Backing field of the <see cref="bskbm" /> property.
		/// </summary>
		private readonly tfkoe rules;

		/// <summary>
		/// The pool of the "big endian" readers.
		/// </summary>
		private readonly zriid readerPool;

		/// <summary>
		/// Gets the all message extensions rules that allows check the extensions server handshake messages and clienthandshake messages.
		/// </summary>
		/// <value>
		/// The all message extensions rules.
		/// </value>
		public tfkoe bskbm
		{
			get { return rules; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="gcmvo{T0}" /> class.
		/// </summary>
		///
		/// <param name="extensionMessagesRules">The extension message rules.</param>
		/// <param name="bigEndianReaderPool">The "big endian" reader pool.</param>
		protected gcmvo(tfkoe extensionMessagesRules, zriid bigEndianReaderPool)
		{
			if (extensionMessagesRules == null)
			{
				throw new ArgumentNullException("extensionMessagesRules");
			}

			if (bigEndianReaderPool == null)
			{
				throw new ArgumentNullException("bigEndianReaderPool");
			}

			rules = extensionMessagesRules;
			readerPool = bigEndianReaderPool;
		}

		/// <summary>
		/// Deserializes the body of the TLS handshake message.
		/// </summary>
		/// <param name="reader">The reader with the message body.</param>
		/// <param name="header">The handshake message header.</param>
		/// <returns>The deserialized TLS handshake message.</returns>
		protected abstract T0 pderq(yqgfp reader, vtodc header);

		/// <summary>
		/// Deserializes the TLS handshake message from the stream (bytes array).
		/// </summary>
		///
		/// <typeparam name="TMessage">The type of the message.</typeparam>
		///
		/// <param name="buffer">The buffer witch contains serialized TLS handshake message.</param>
		///
		/// <returns>
		/// The deserialized TLS handshake message.
		/// </returns>
		public lsome<TMessage> burjp<TMessage>(holxl<byte> buffer) where TMessage : scqns
		{
			// The cast to TMessage runs only when a message was produced; a header-only or
			// incomplete result passes through with its remaining bytes, and a wrong TMessage
			// fails with an invalid cast here.
			var result = this.rdqpn(buffer);
			var message = result.nvynx;
			return new lsome<TMessage>(xbomz.kgfwv<scqns, TMessage>(message, item => (TMessage)item), result.nksrd);
		}

		/// <summary>
		/// Deserializes the TLS handshake message from the stream.
		/// </summary>
		///
		/// <param name="buffer">The buffer witch contains serialized TLS handshake message.</param>
		///
		/// <returns>
		/// The deserialized TLS handshake message.
		/// </returns>
		public virtual lsome<scqns> rdqpn(holxl<byte> buffer)
		{
			// The pooled reader is returned on exit, so nothing in the result may keep a reference
			// to it; results carry byte buffers instead.
			using (yqgfp reader = this.readerPool.quept(buffer))
			{
				// When the 4-byte header is not yet complete, the result holds no header and all
				// input comes back as remaining data, so the caller can retry after more bytes
				// arrive.
				lsome<scqns> header = this.afikr(reader);
				return header.perzi.hzeyb ? this.phqtd(reader, header.perzi.iwipu()) : gcmvo<T0>.CreateIncompleteResult(header);
			}
		}

		/// <summary>
		/// Deserializes part of the TLS handshake message from the stream.
		/// </summary>
		///
		/// <param name="buffer">The buffer witch contains serialized TLS handshake message.</param>
		/// <param name="header">The handshake message header.</param>
		///
		/// <returns>
		/// The deserialized part of the TLS handshake message.
		/// </returns>
		///
		/// <exception cref="T:System.ArgumentNullException"><paramref name="header" /> is <see langword="null" />.</exception>
		public virtual lsome<scqns> knqpt(holxl<byte> buffer, vtodc header)
		{
			if (header == null)
			{
				throw new ArgumentNullException("header");
			}

			// The header was parsed earlier, so the buffer must start again at the header bytes;
			// DeserializeMessage skips 4 bytes before the body.
			using (yqgfp reader = this.readerPool.quept(buffer))
			{
				return this.DeserializeMessage(reader, header);
			}
		}

		/// <summary>
		/// Deserializes part of the TLS handshake message from the stream.
		/// </summary>
		///
		/// <param name="rawData">The reader witch contains serialized TLS handshake message.</param>
		/// <param name="header">The handshake message header.</param>
		///
		/// <returns>
		/// The deserialized part of the TLS handshake message.
		/// </returns>
		///
		/// <exception cref="T:System.ArgumentNullException"><paramref name="rawData" /> is <see langword="null" />.</exception>
		public virtual lsome<scqns> phqtd(yqgfp rawData, vtodc header)
		{
			if (rawData == null)
			{
				throw new ArgumentNullException("rawData");
			}

			return this.DeserializeMessage(rawData, header);
		}

		/// <summary>
		/// Deserializes part of the TLS handshake message from the stream.
		/// </summary>
		///
		/// <typeparam name="TMessage">The type of the message.</typeparam>
		///
		/// <param name="rawData">The reader witch contains serialized TLS handshake message.</param>
		/// <param name="header">The handshake message header.</param>
		///
		/// <returns>
		/// The deserialized part of the TLS handshake message.
		/// </returns>
		public lsome<TMessage> qwlzv<TMessage>(yqgfp rawData, vtodc header) where TMessage : scqns
		{
			var result = this.phqtd(rawData, header);
			var message = result.nvynx;
			return new lsome<TMessage>(xbomz.kgfwv<scqns, TMessage>(message, item => (TMessage)item), result.nksrd);
		}

		/// <summary>
		/// Deserializes the TLS handshake header from the stream.
		/// </summary>
		///
		/// <param name="buffer">The buffer witch contains serialized TLS handshake message.</param>
		///
		/// <returns>
		/// The deserialized TLS handshake header.
		/// </returns>
		public virtual lsome<scqns> kyzdo(holxl<byte> buffer)
		{
			using (yqgfp reader = this.readerPool.quept(buffer))
			{
				return this.afikr(reader);
			}
		}

		/// <summary>
		/// Deserializes the TLS handshake header from the stream.
		/// </summary>
		///
		/// <param name="rawData">The reader witch contains serialized TLS handshake message.</param>
		///
		/// <returns>
		/// The deserialized TLS handshake header.
		/// </returns>
		public virtual lsome<scqns> ahcwp(yqgfp rawData)
		{
			return this.afikr(rawData);
		}

		/// <summary>
		/// Deserializes part of the TLS handshake message from the stream.
		/// </summary>
		///
		/// <param name="rawData">The reader witch contains serialized TLS handshake message.</param>
		/// <param name="header">The handshake message header.</param>
		///
		/// <returns>
		/// The deserialized part of the TLS handshake message.
		/// </returns>
		///
		/// <exception cref="T:System.ArgumentNullException"><paramref name="rawData" /> or <paramref name="header" /> is <see langword="null" />.</exception>
		public virtual scqns lcqsz(yqgfp rawData, vtodc header)
		{
			if (rawData == null)
			{
				throw new ArgumentNullException("rawData");
			}

			if (header == null)
			{
				throw new ArgumentNullException("header");
			}

			// This entry point is used by the dispatching deserializer, which passes a reader
			// already narrowed to the message body.
			return (scqns)this.pderq(rawData, header);
		}

		/// <summary>
		/// Deserializes the TLS handshake header from the stream.
		/// </summary>
		///
		/// <param name="rawData">The reader witch contains serialized TLS handshake message.</param>
		///
		/// <returns>
		/// The deserialized TLS handshake header.
		/// </returns>
		protected virtual lsome<scqns> afikr(yqgfp rawData)
		{
			int available = rawData.dlrra;
			int headerLength = 4;
			// Fewer than 4 bytes cannot hold the 1-byte type plus the 3-byte length, so no header
			// is produced and every byte is handed back unread.
			if (available < headerLength)
			{
				holxl<byte> item = fqvye.murjy(rawData);
				return new lsome<scqns>(fgfsd<vtodc>.qpudl, item);
			}

			byte messageType = rawData.ihzvt();
			dnvcd length = fqvye.ttpzp(rawData);
			var header = new vtodc((bqrsw)messageType, length);
			// Rewinds over the 4 header bytes just read, so the remaining data still starts at the
			// header and DeserializeMessage can take the whole message from it.
			rawData.jrdfk -= 4;
			holxl<byte> remaining = fqvye.murjy(rawData);
			return new lsome<scqns>((fgfsd<vtodc>)header, remaining);
		}

		/// <summary>
		/// Deserializes the TLS extensions.
		/// </summary>
		/// <param name="reader">The big endian reader.</param>
		/// <param name="header">The handshake message header.</param>
		/// <returns>The extensions container.</returns>
		/// <exception cref="lxyxa">
		/// The extensions are longer than number of bytes in the stream.
		/// </exception>
		/// <exception cref="fymfq">An extension not allowed in the message has occured.</exception>
		protected virtual vaoeg vcodu(yqgfp reader, vtodc header)
		{
			// A body that ends before the extensions field yields the shared empty container
			// rather than an error.
			if (fqvye.joydr(reader))
			{
				return juoml.gpjmv;
			}

			ushort length = reader.xopel();
			// The declared total must fit in what the reader still holds; without this check a bad
			// length would be found only partway through the loop.
			if (length > reader.dlrra)
			{
				throw new lxyxa(gcmvo<T0>.InvalidExtensionsLength);
			}

			int consumed = 0;
			var extensions = juoml.vidrx();
			while (consumed < length)
			{
				// Each extension starts with a 2-byte type and a 2-byte length; the running total
				// is checked before either is trusted.
				consumed += 4;
				if (consumed > length)
				{
					throw new lxyxa(gcmvo<T0>.InvalidExtensionsLength);
				}

				noxfr extensionType = (noxfr)reader.xopel();
				// ServerHello skips the per-extension rule here because its allowed set depends on
				// the parsed message; its deserializer checks afterwards.
				if (header.ydeyk != bqrsw.zttkw && !this.bskbm.pxbwc(header, extensionType))
				{
					throw new fymfq(apdrl.kmceu(nqdiz, extensionType));
				}

				ushort extensionLength = reader.xopel();
				// For example, a total of 10 allows one extension of 4 header bytes plus 6 data
				// bytes; a stated data length of 7 makes 11 and is rejected.
				consumed += extensionLength;
				if (consumed > length)
				{
					throw new lxyxa(gcmvo<T0>.InvalidExtensionsLength);
				}

				// Steps back over the length field so the stored value holds the 2-byte length
				// followed by the extension data.
				reader.jrdfk -= 2;
				holxl<byte> value = reader.yvfzs(2 + extensionLength);
				xznkx extension = xznkx.igcft(extensionType, value, header.ydeyk);
				extensions.qbmih(extension);
			}

			return extensions;
		}

		/// <summary>
		/// Creates a result without a message that keeps the remaining data.
		/// </summary>
		/// <param name="header">The result of the header deserialization.</param>
		/// <returns>The result without a message.</returns>
		private static lsome<scqns> CreateIncompleteResult(lsome<scqns> header)
		{
			return new lsome<scqns>(fgfsd<scqns>.qpudl, header.nksrd);
		}

		/// <summary>
		/// Deserializes the TLS handshake message from the reader.
		/// </summary>
		/// <param name="reader">The big endian reader.</param>
		/// <param name="header">The handshake message header.</param>
		/// <returns>The deserialized TLS handshake message.</returns>
		/// <exception cref="mzxgl">The message spans a key change.</exception>
		private lsome<scqns> DeserializeMessage(yqgfp reader, vtodc header)
		{
			// Positions are relative to the reader; the message starts at the header, and the body
			// starts 4 bytes later.
			int start = reader.jrdfk;
			int bodyStart = reader.jrdfk + 4;
			// If the body is not yet fully available, the message either waits for more data or
			// fails, depending on the header flag.
			if (reader.dlrra - bodyStart < (int)header.zsuhn)
			{
				// When the flag is set, more bytes can only come after a key change, so a partial
				// message at this point is a fatal unexpected-message alert instead of a wait.
				if (header.gbmex)
				{
					throw new mzxgl("Handshake messages MUST NOT span key changes.", (fgfsd<vrbsy>)new vrbsy(fpscm.Fatal, Rebex.Net.Tls13.AlertProtocol.AlertDescription.UnexpectedMessage));
				}

				holxl<byte> item = fqvye.murjy(reader);
				return new lsome<scqns>((fgfsd<vtodc>)header, item);
			}

			// Only the declared body length is given to the message deserializer, so it cannot
			// read into the next message.
			holxl<byte> body = fqvye.vgtpz(reader, 4, (int)header.zsuhn);
			T0 message;
			using (yqgfp bodyReader = this.readerPool.quept(body))
			{
				message = this.pderq(bodyReader, header);
			}

			int messageLength = (int)header.zsuhn + 4;
			scqns result = message;
			// Keeps the exact received bytes, header included, for example 4 + 36 = 40 bytes for a
			// 36-byte body, for use beyond parsing; the remaining data begins after them.
			result.zvbly = reader.srvxm().vodjp(start, messageLength);
			return new lsome<scqns>((fgfsd<scqns>)result, fqvye.wffxx(reader, messageLength));
		}
	}
}
