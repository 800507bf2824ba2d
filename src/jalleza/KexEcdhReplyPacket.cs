/*
 * Elliptic-curve key exchange reply with the host key, the server's public key and the signature,
 * in that order. Unlike ServerExchangePacket, it reads and writes all three with wevyj and ltvsr,
 * so the server key is a plain byte string rather than going through fcjtc and sxkkl. It shares
 * the fpsfw.cawjw code with KexDhReplyPacket.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_ECDH_REPLY
	internal class KexEcdhReplyPacket : SshPacket
	{
		private byte[] hostKey;  // KS - Server's public host key
		private byte[] serverPublicKey;  // Q_S - Server's public key
		private byte[] signature;  // Signature on the exchange hash

		protected override void rjvay(SshBuffer writer)
		{
			writer.wevyj(this.hostKey);
			writer.wevyj(this.serverPublicKey);
			writer.wevyj(this.signature);
		}

		public KexEcdhReplyPacket(SshBuffer reader)
			: base(fpsfw.cawjw)
		{
			try
			{
				hostKey = reader.ltvsr();
				serverPublicKey = reader.ltvsr();
				signature = reader.ltvsr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public KexEcdhReplyPacket(byte[] K_S, byte[] Q_S, byte[] signature)
			: base(fpsfw.cawjw)
		{
			this.hostKey = K_S;
			this.serverPublicKey = Q_S;
			this.signature = signature;
		}

		public byte[] GetServerPublicKey() // Q_S
		{
			return serverPublicKey;
		}

		public byte[] GetSignature() // signature
		{
			return signature;
		}

		public byte[] GetHostKey() // K_S
		{
			return hostKey;
		}
	}
}
