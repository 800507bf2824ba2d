namespace jalleza
{
	/// <summary>
	/// Deserializer of the TLS handshake <c>ServerHello</c> message.
	/// </summary>
	internal class stzcd : gcmvo<gqjyg>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="stzcd" /> class.
		/// </summary>
		/// <param name="extensionMessagesRules">The extension message rules.</param>
		/// <param name="bigEndiandReaderPoolForHandshakeSerializer">The pool of <see cref="yqgfp"/>.</param>
		public stzcd(tfkoe extensionMessagesRules, zriid bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
		{
		}

		/// <summary>
		/// Deserializes the TLS handshake message.
		/// </summary>
		/// <param name="reader">The reader with the message body.</param>
		/// <param name="header">The handshake message header.</param>
		/// <returns>The deserialized TLS handshake message.</returns>
		protected override gqjyg pderq(yqgfp reader, vtodc header)
		{
			qirzk version = (qirzk)reader.xopel();
			// The random field has a fixed length of 32 bytes with no length prefix.
			byte[] random = reader.fchvu(32);
			byte sessionIdLength = reader.ihzvt();
			holxl<byte> sessionId = reader.yvfzs(sessionIdLength);
			ushort cipherSuite = reader.xopel();
			byte compressionMethod = reader.ihzvt();
			vaoeg extensions = this.vcodu(reader, header);
			gqjyg result = new gqjyg(header, version, (holxl<byte>)random, sessionId, compressionMethod, cipherSuite, extensions);
			// When the generic extension rule check was skipped in vcodu, every extension of a
			// ServerHello is checked here against the rules for this header.
			if (!result.qjflh().hzeyb)
			{
				using var enumerator = result.gtlil.GetEnumerator();
				while (enumerator.MoveNext())
				{
					noxfr extensionType = enumerator.Current.qramj;
					if (!this.bskbm.pxbwc(header, extensionType))
					{
						throw new fymfq(apdrl.kmceu("Deserializer - unexpected extension in message. {0}", extensionType));
					}
				}
			}

			return result;
		}
	}
}
