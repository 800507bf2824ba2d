/*
 * Carries one opaque GSS token as a byte string, either parsed from a buffer or built for sending.
 * It uses the fpsfw.cawjw code, the same one the DH and ECDH replies use.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXGSS_CONTINUE
	internal class KexGssContinuePacket : SshPacket
	{
		private readonly byte[] token;

		protected override void rjvay(SshBuffer writer)
		{
			writer.wevyj(this.token);
		}

		public KexGssContinuePacket(byte[] token)
			: base(fpsfw.cawjw)
		{
			this.token = token;
		}

		public KexGssContinuePacket(SshBuffer reader)
			: base(fpsfw.cawjw)
		{
			try
			{
				this.token = reader.ltvsr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public byte[] psuix { get { return token; } }
	}
}
