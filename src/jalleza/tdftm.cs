namespace jalleza
{
	/// <summary>
	/// Deserializer of the TLS handshake <c>NewSessionTicket</c> message.
	/// </summary>
	internal class tdftm : gcmvo<gsvff>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="tdftm" /> class.
		/// </summary>
		/// <param name="extensionMessagesRules">The extension message rules.</param>
		/// <param name="bigEndiandReaderPoolForHandshakeSerializer">The pool of <see cref="yqgfp"/>.</param>
		public tdftm(tfkoe extensionMessagesRules, zriid bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
		{
		}

		/// <summary>
		/// Deserializes the TLS handshake message.
		/// </summary>
		/// <param name="reader">The reader with the message body.</param>
		/// <param name="header">The handshake message header.</param>
		/// <returns>The deserialized TLS handshake message.</returns>
		protected override gsvff pderq(yqgfp reader, vtodc header)
		{
			// The fields are read in wire order: two 32-bit values, then a nonce with a 1-byte
			// length, then a ticket with a 2-byte length, then the extensions.
			uint ticketLifetime = reader.tzbby();
			uint ticketAgeAdd = reader.tzbby();
			byte nonceLength = reader.ihzvt();
			holxl<byte> nonce = reader.yvfzs(nonceLength);
			ushort ticketLength = reader.xopel();
			holxl<byte> ticket = reader.yvfzs(ticketLength);
			vaoeg extensions = this.vcodu(reader, header);
			return new gsvff(header, ticketLifetime, ticketAgeAdd, nonce, ticket, extensions);
		}
	}
}
