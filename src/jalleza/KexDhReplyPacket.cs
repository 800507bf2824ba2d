using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXDH_REPLY
	internal class gurdo : oqgow
	{
		/// <summary>
		/// Uses the same type byte as KexEcdhReplyPacket and KexGssContinuePacket.
		/// </summary>
		public gurdo(fqejj reader)
			: base(reader, fpsfw.cawjw)
		{
		}

		public gurdo(byte[] K_S, byte[] F, byte[] signature)
			: base(K_S, F, signature, fpsfw.cawjw)
		{
		}
	}
}
