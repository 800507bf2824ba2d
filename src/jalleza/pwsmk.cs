namespace jalleza
{
	/// <summary>
	/// Serializer of the TLS handshake <c>NewSessionTicket</c> message.
	/// </summary>
	internal class pwsmk : wlwgp<gsvff>
	{
		/// <summary>
		/// Serializes the TLS handshake message.
		/// </summary>
		///
		/// <param name="stream">The write stream.</param>
		/// <param name="message">The TLS handshake message.</param>
		protected override void bftyz(SshBuffer stream, gsvff message)
		{
			stream.xdiih(message.futxf);
			stream.xdiih(message.coxic);
			// The nonce length is written as one byte, so a nonce over 255 bytes would be cut off
			// and not match what the deserializer reads.
			stream.zpmsz((byte)message.cbrul.enwcm);
			ofmxc.bsnqn(stream, message.cbrul);
			stream.xgiaf((ushort)message.vaqnc.enwcm);
			ofmxc.bsnqn(stream, message.vaqnc);
			this.caawv(stream, message);
		}
	}
}
