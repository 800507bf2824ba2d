/*
 * Plain Diffie-Hellman init message: the client's exchange value alone, under the fpsfw.uubbr
 * code.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXDH_INIT
	internal class KexDhInitPacket : ClientExchangePacket
	{
		public KexDhInitPacket(SshBuffer reader)
			: base(reader, fpsfw.uubbr)
		{
		}

		public KexDhInitPacket(byte[] E)
			: base(E, fpsfw.uubbr)
		{
		}
	}
}
