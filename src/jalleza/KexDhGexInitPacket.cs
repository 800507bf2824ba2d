using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_DH_GEX_INIT
	internal class hhnii : lzhcf
	{
		/// <summary>
		/// Shares its body layout with the DH init and differs only in the type byte.
		/// </summary>
		public hhnii(fqejj reader)
			: base(reader, fpsfw.yapen)
		{
		}

		public hhnii(byte[] E)
			: base(E, fpsfw.yapen)
		{
		}
	}
}
