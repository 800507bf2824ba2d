/*
 * Group-exchange init message: a ClientExchangePacket carrying only the client's exchange value,
 * under the fpsfw.yapen code.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_DH_GEX_INIT
	internal class KexDhGexInitPacket : ClientExchangePacket
	{
		public KexDhGexInitPacket(SshBuffer reader)
			: base(reader, fpsfw.yapen)
		{
		}

		public KexDhGexInitPacket(byte[] E)
			: base(E, fpsfw.yapen)
		{
		}
	}
}
