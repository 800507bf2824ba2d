/*
 * Group-exchange reply: a ServerExchangePacket carrying host key, exchange value and signature,
 * under the fpsfw.oznno code.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_DH_GEX_REPLY
	internal class KexDhGexReplyPacket : ServerExchangePacket
	{
		public KexDhGexReplyPacket(SshBuffer reader)
			: base(reader, fpsfw.oznno)
		{
		}

		public KexDhGexReplyPacket(byte[] K_S, byte[] F, byte[] signature)
			: base(K_S, F, signature, fpsfw.oznno)
		{
		}
	}
}
