/*
 * Carries the server's host key as one byte string, either parsed with ltvsr or built from K_S and
 * written with wevyj. Its fpsfw.oznno code is the same one KexDhGexReplyPacket uses.
 */
using System;
using System.Security.Cryptography;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXGSS_HOSTKEY
	internal class KexGssHostKeyPacket : SshPacket
	{
		private byte[] hostKey;

		protected override void rjvay(SshBuffer writer)
		{
			writer.wevyj(this.hostKey);
		}

		public KexGssHostKeyPacket(SshBuffer reader)
			: base(fpsfw.oznno)
		{
			try
			{
				hostKey = reader.ltvsr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public KexGssHostKeyPacket(byte[] K_S)
			: base(fpsfw.oznno)
		{
			hostKey = K_S;
		}

		public byte[] HostKey // host key
		{
			get { return hostKey; }
		}

	}
}
