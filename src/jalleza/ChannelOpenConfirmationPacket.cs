/*
 * Reads and writes the channel-open confirmation message: two channel numbers, the initial window
 * size and the maximum packet size, in that order on both paths. One constructor parses an
 * incoming body and the other builds an outgoing one. rjvay emits only the body, after SshPacket
 * has written the type byte.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_CHANNEL_OPEN_CONFIRMATION
	internal class ChannelOpenConfirmationPacket : SshPacket
	{
		private int recipientChannel;
		private int senderChannel;
		private uint initialWindowSize;
		private uint maximumPacketSize;

		public int kkoya { get { return recipientChannel; } }
		public int SenderChannel { get { return senderChannel; } }
		public uint InitialWindowSize { get { return initialWindowSize; } }
		public uint MaximumPacketSize { get { return maximumPacketSize; } }

		protected override void rjvay(SshBuffer writer)
		{
			writer.ywunq(this.recipientChannel);
			writer.ywunq(this.senderChannel);
			writer.xdiih(this.initialWindowSize);
			writer.xdiih(this.maximumPacketSize);
		}

		/// <summary>
		/// Any read failure, such as a truncated body, is rethrown as an SshException that wraps
		/// the original error.
		/// </summary>
		public ChannelOpenConfirmationPacket(SshBuffer reader)
			: base(fpsfw.ipggr)
		{
			try
			{
				this.recipientChannel = reader.obqvw();
				this.senderChannel = reader.obqvw();
				this.initialWindowSize = reader.tzbby();
				this.maximumPacketSize = reader.tzbby();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public ChannelOpenConfirmationPacket(int recipientChannel, int senderChannel, uint initialWindowSize)
			: base(fpsfw.ipggr)
		{
			this.recipientChannel = recipientChannel;
			this.senderChannel = senderChannel;
			this.initialWindowSize = initialWindowSize;
			// The outgoing maximum packet size is fixed at 65536 bytes and callers cannot choose
			// it.
			this.maximumPacketSize = 65536;
		}
	}
}
