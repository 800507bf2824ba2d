/*
 * Elliptic-curve key exchange init carrying the client's public key as one byte string, written
 * with wevyj and read with ltvsr. It shares the fpsfw.uubbr code with KexDhInitPacket and
 * KexGssInitPacket. The type byte alone therefore does not tell which class should parse a body.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_ECDH_INIT
	internal class KexEcdhInitPacket : SshPacket
	{
		private byte[] clientPublicKey;  // Q_C - Client's public key

		protected override void rjvay(SshBuffer writer)
		{
			writer.wevyj(this.clientPublicKey);
		}

		public KexEcdhInitPacket(SshBuffer reader)
			: base(fpsfw.uubbr)
		{
			try
			{
				this.clientPublicKey = reader.ltvsr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public KexEcdhInitPacket(byte[] Q_C)
			: base(fpsfw.uubbr)
		{
			this.clientPublicKey = Q_C;
		}

		public byte[] sdilr()
		{
			return clientPublicKey;
		}

	}
}
