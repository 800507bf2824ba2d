namespace jalleza
{
	/// <summary>
	/// Serializer of the TLS handshake <c>ServerHello</c> message.
	/// </summary>
	internal class duzsi : wlwgp<gqjyg>
	{
		/// <summary>
		/// Serializes the TLS handshake message.
		/// </summary>
		/// <param name="stream">The counterparty's write stream.</param>
		/// <param name="message">The TLS handshake message.</param>
		protected override void bftyz(SshBuffer stream, gqjyg message)
		{
			// The field order must match the deserializer: version, 32-byte random, session id
			// with a 1-byte length, cipher suite, compression byte, extensions.
			stream.xgiaf((ushort)message.mlauw);
			ofmxc.bsnqn(stream, message.zotsq);
			stream.zpmsz((byte)message.pqrfj.enwcm);
			ofmxc.bsnqn(stream, message.pqrfj);
			stream.xgiaf(message.pxdxd);
			stream.zpmsz(message.abwyf);
			this.caawv(stream, message);
		}
	}
}
