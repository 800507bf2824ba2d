/*
 * Holds the group prime and generator, written and read in that order with fcjtc and sxkkl. The
 * caller supplies the type code rather than the class fixing it. The same class therefore serves
 * whatever code that caller passes.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_DH_GEX_GROUP
	internal class KexDhGexGroupPacket : SshPacket
	{
		private readonly byte[] prime;  // Prime
		private readonly byte[] generator;  // Generator

		protected override void rjvay(SshBuffer writer)
		{
			writer.fcjtc(this.prime);
			writer.fcjtc(this.generator);
		}

		public KexDhGexGroupPacket(byte[] P, byte[] G, fpsfw packetType)
			: base(packetType)
		{
			this.prime = P;
			this.generator = G;
		}

		public KexDhGexGroupPacket(SshBuffer reader, fpsfw packetType)
			: base(packetType)
		{
			try
			{
				prime = reader.sxkkl();
				generator = reader.sxkkl();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public byte[] Prime { get { return prime; } }
		public byte[] Generator { get { return generator; } }
	}
}
