using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_DH_GEX_REPLY
	internal class reidr : oqgow
	{
		/// <summary>
		/// Shares the layout of the DH reply and differs only in the type byte.
		/// </summary>
		public reidr(fqejj reader)
			: base(reader, fpsfw.oznno)
		{
		}

		public reidr(byte[] K_S, byte[] F, byte[] signature)
			: base(K_S, F, signature, fpsfw.oznno)
		{
		}
	}
}
