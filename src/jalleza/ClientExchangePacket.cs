/*
 * Shared base for key exchange init messages that carry the client's exchange value, written with
 * fcjtc and read with sxkkl. Subclasses choose the type code. They may also override ReadBody,
 * which the parsing constructor calls, to read extra fields first.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// common base for SSH_MSG_KEXDH_INIT & SSH_MSG_KEX_DH_GEX_INIT
	internal abstract class ClientExchangePacket : SshPacket
	{
		private byte[] exchangeValue;  // E - client's exchange value

		protected override void rjvay(SshBuffer writer)
		{
			writer.fcjtc(this.exchangeValue);
		}

		protected virtual void ReadBody(SshBuffer reader)
		{
			try
			{
				this.exchangeValue = reader.sxkkl();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public ClientExchangePacket(SshBuffer reader, fpsfw packetType)
			: base(packetType)
		{
			ReadBody(reader);
		}

		public ClientExchangePacket(byte[] E, fpsfw packetType)
			: base(packetType)
		{
			this.exchangeValue = E;
		}

		public byte[] xmcei { get { return exchangeValue; } }
	}
}
