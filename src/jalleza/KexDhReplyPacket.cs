/*
 * Plain Diffie-Hellman reply: host key, exchange value and signature, under the fpsfw.cawjw code,
 * which KexEcdhReplyPacket also uses.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXDH_REPLY
	internal class KexDhReplyPacket : ServerExchangePacket
	{
		public KexDhReplyPacket(SshBuffer reader)
			: base(reader, fpsfw.cawjw)
		{
		}

		public KexDhReplyPacket(byte[] K_S, byte[] F, byte[] signature)
			: base(K_S, F, signature, fpsfw.cawjw)
		{
		}
	}
}
