namespace jalleza
{
	/// <summary>
	/// Deserializer of the TLS handshake <c>KeyUpdate</c> message.
	/// </summary>
	internal class fbisg : gcmvo<tjzop>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="fbisg" /> class.
		/// </summary>
		/// <param name="extensionMessagesRules">The extension message rules.</param>
		/// <param name="bigEndiandReaderPoolForHandshakeSerializer">The pool of <see cref="yqgfp"/>.</param>
		public fbisg(tfkoe extensionMessagesRules, zriid bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
		{
		}

		/// <summary>
		/// Deserializes the TLS handshake message.
		/// </summary>
		/// <param name="reader">The reader with the message body.</param>
		/// <param name="header">The handshake message header.</param>
		/// <returns>The deserialized TLS handshake message.</returns>
		protected override tjzop pderq(yqgfp reader, vtodc header)
		{
			// The body is the one request byte; the value is cast without checking its range.
			vbapy request = (vbapy)reader.ihzvt();
			return new tjzop(header, request);
		}
	}
}
