/*
 * Outgoing GSS key exchange completion. Its body is the server's exchange value via fcjtc, then
 * the MIC, then a boolean telling whether a token follows, with the token itself only when it is
 * not null. It has no parsing constructor and reuses the fpsfw.yapen code.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXGSS_COMPLETE
	internal class KexGssCompletePacket : SshPacket
	{
		private byte[] exchangeValue;  // F - server's exchange value
		private byte[] mic;  // MIC
		private byte[] token;  // GSS-API opaque token

		protected override void rjvay(SshBuffer writer)
		{
			writer.fcjtc(this.exchangeValue);
			writer.wevyj(this.mic);

			if (this.token != null)
			{
				writer.xhxwt(true);
				writer.wevyj(this.token);
			}
			else
			{
				writer.xhxwt(false);
			}
		}

		public KexGssCompletePacket(byte[] F, byte[] mic, byte[] token)
			: base(fpsfw.yapen)
		{
			this.exchangeValue = F;
			this.mic = mic;
			this.token = token;
		}

		public byte[] ExchangeValue { get { return exchangeValue; } }
		public byte[] Mic { get { return mic; } }
		public byte[] Token { get { return token; } }
	}
}
