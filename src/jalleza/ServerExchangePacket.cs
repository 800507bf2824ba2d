/*
 * Shared base for key exchange replies: host key, server exchange value and signature, in that
 * order. The host key and signature go through wevyj and ltvsr, and the exchange value through
 * fcjtc and sxkkl. Subclasses only pick the type code.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// common base for SSH_MSG_KEXDH_REPLY & SSH_MSG_KEX_DH_GEX_REPLY
	internal abstract class ServerExchangePacket : SshPacket
	{
		private byte[] hostKey;  // KS - Server's public host key
		private byte[] exchangeValue;  // F - server's Diffie-Hellman exchange value
		private byte[] signature;  // Signature on the exchange hash

		protected override void rjvay(SshBuffer writer)
		{
			writer.wevyj(this.hostKey);
			writer.fcjtc(this.exchangeValue);
			writer.wevyj(this.signature);
		}

		public ServerExchangePacket(SshBuffer reader, fpsfw packetType)
			: base(packetType)
		{
			try
			{
				// Any failure in these three reads, such as a truncated body, is rethrown as an
				// SshException that wraps the cause.
				hostKey = reader.ltvsr();
				exchangeValue = reader.sxkkl();
				signature = reader.ltvsr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public ServerExchangePacket(byte[] K_S, byte[] F, byte[] signature, fpsfw packetType)
			: base(packetType)
		{
			this.hostKey = K_S;
			this.exchangeValue = F;
			this.signature = signature;
		}

		public byte[] HostKey { get { return hostKey; } }
		public byte[] ExchangeValue { get { return exchangeValue; } }
		public byte[] Signature { get { return signature; } }
	}
}
