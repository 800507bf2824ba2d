using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXDH_INIT
	internal class veaky : lzhcf
	{
		/// <summary>
		/// Uses the same type byte as KexEcdhInitPacket, KexGssInitPacket and the old gex request.
		/// </summary>
		public veaky(fqejj reader)
			: base(reader, fpsfw.uubbr)
		{
		}

		public veaky(byte[] E)
			: base(E, fpsfw.uubbr)
		{
		}
	}
}
