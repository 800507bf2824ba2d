/*
 * GSS key exchange init holding a client token ahead of the client's exchange value. rjvay writes
 * the token and then calls the base to write the exchange value.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXGSS_INIT
	internal class KexGssInitPacket : ClientExchangePacket
	{
		private byte[] token;  // GSS-API opaque client input token supplied to GSS_Init_sec_context()

		protected override void rjvay(SshBuffer writer)
		{
			writer.wevyj(this.token);
			base.rjvay(writer);
		}

		/// <summary>
		/// Runs from the base constructor, before this class's constructor body. It reads the token
		/// first, then lets the base read the exchange value.
		/// </summary>
		protected override void ReadBody(SshBuffer reader)
		{
			try
			{
				token = reader.ltvsr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
			
			base.ReadBody(reader);
		}

		public KexGssInitPacket(SshBuffer reader)
			: base(reader, fpsfw.uubbr)
		{
		}

		public byte[] xdaxn
		{
			get { return token; }
		}
	}
}
