/*
 * Represents a channel open request: channel type, sender channel, window size and maximum packet
 * size, optionally followed by host, port, originator host and originator port. The parser reads
 * that address block only for "direct-tcpip", while rjvay writes it only for "forwarded-tcpip".
 * What travels therefore depends on the direction and on the type string given to the builder.
 */
using System;
using System.Net;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_CHANNEL_OPEN
	internal class ChannelOpenPacket : SshPacket
	{
		private string channelType;
		private int senderChannel;
		private uint initialWindowSize;
		private uint maximumPacketSize;
		/// <summary>
		/// Set only when "direct-tcpip" is parsed or by the six-argument constructor, and null
		/// otherwise.
		/// </summary>
		private string address;
		private int port;
		private string originatorAddress;
		private int originatorPort;
		public string cheqo { get { return channelType; } }
		public int gynuh { get { return senderChannel; } }
		public uint InitialWindowSize { get { return initialWindowSize; } }
		public uint MaximumPacketSize { get { return maximumPacketSize; } }
		public string bdjyn { get { return address; } }
		public int tfsxi { get { return port; } }

		protected override void rjvay(SshBuffer writer)
		{
			writer.gufjw(this.channelType);
			writer.ywunq(this.senderChannel);
			writer.xdiih(this.initialWindowSize);
			writer.xdiih(this.maximumPacketSize);

			if (this.channelType == "forwarded-tcpip")
			{
				writer.gufjw(this.address);
				writer.ywunq(this.port);
				writer.gufjw(this.originatorAddress);
				writer.ywunq(this.originatorPort);
			}
		}

		public ChannelOpenPacket(SshBuffer reader)
			: base(fpsfw.akxee)
		{
			try
			{
				this.channelType = reader.dmwvr();
				this.senderChannel = reader.obqvw();
				this.initialWindowSize = reader.tzbby();
				this.maximumPacketSize = reader.tzbby();

				if (this.channelType == "direct-tcpip")
				{
					this.address = reader.dmwvr();
					this.port = reader.obqvw();
					this.originatorAddress = reader.dmwvr();
					this.originatorPort = reader.obqvw();
				}
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public ChannelOpenPacket(string channelType, int senderChannel, uint initialWindowSize)
			: base(fpsfw.akxee)
		{
			this.channelType = channelType;
			this.senderChannel = senderChannel;
			this.initialWindowSize = initialWindowSize;
			// The outgoing maximum packet size is fixed at 65536, as in the confirmation message.
			this.maximumPacketSize = 65536;
		}

		public ChannelOpenPacket(string channelType, int senderChannel, uint initialWindowSize, string address, int port, IPEndPoint originator)
			: this(channelType, senderChannel, initialWindowSize)
		{
			this.address = address;
			this.port = port;
			// The originator endpoint is split into a textual address and a port. If the channel
			// type is not "forwarded-tcpip", these values are kept but never written.
			this.originatorAddress = originator.Address.ToString();
			this.originatorPort = originator.Port;
		}
	}
}
