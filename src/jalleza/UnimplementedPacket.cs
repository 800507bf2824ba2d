/*
 * Unimplemented message carrying, as an integer, the sequence number of a rejected packet. It is
 * either parsed from a buffer or built from a given number for sending.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_UNIMPLEMENTED
	internal class UnimplementedPacket : SshPacket
	{
		private readonly int packetSequenceNumber;  // Sequence number of the rejected packet

		protected override void rjvay(SshBuffer writer)
		{
			writer.ywunq(this.packetSequenceNumber);
		}

		public UnimplementedPacket(SshBuffer reader)
			: base(fpsfw.ulvvd)
		{
			try
			{
				// A truncated body or any other read failure is rethrown as an SshException.
				packetSequenceNumber = reader.obqvw();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public UnimplementedPacket(int packetSequenceNumber)
			: base(fpsfw.ulvvd)
		{
			this.packetSequenceNumber = packetSequenceNumber;
		}

		public int PacketSequenceNumber { get { return packetSequenceNumber; } }
	}
}
