/*
 * Carries a refusal to open a channel: the channel number, a reason code and a description. An
 * empty tag is written after the description and skipped on parse. mfomm turns the code into a
 * sentence, and ToString puts a fixed prefix in front of it for display.
 */
using System;
using Rebex.Net.Protocols.Ssh;
using Rebex.Net.Protocols.Ssh.Packets;

namespace jalleza
{
	// SSH_MSG_CHANNEL_OPEN_FAILURE
	internal class ChannelOpenFailurePacket : SshPacket
	{
		private int recipientChannel;		// RecipientChannel
		private SSH_OPEN_RESULT reasonCode;	// ReasonCode
		private string description;		// Description
		
		public int choqs { get { return recipientChannel; } }
		public SSH_OPEN_RESULT ReasonCode { get { return reasonCode; } }
		public string Description { get { return description; } }

		protected override void rjvay(SshBuffer writer)
		{
			writer.ywunq(this.recipientChannel);
			writer.ywunq((int)this.reasonCode);
			writer.gufjw(this.description);
			writer.gufjw("");
		}

		public ChannelOpenFailurePacket(SshBuffer reader)
			: base(fpsfw.shpyh)
		{
			try
			{
				this.recipientChannel = reader.obqvw();
				this.reasonCode = (SSH_OPEN_RESULT)reader.obqvw();
				this.description = reader.dmwvr();
				reader.dmwvr();  // ignore language tag
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public ChannelOpenFailurePacket(int recipientChannel, SSH_OPEN_RESULT reasonCode, string description)
			: base(fpsfw.shpyh)
		{
			this.recipientChannel = recipientChannel;
			this.reasonCode = reasonCode;
			this.description = description;
		}

		public override string ToString()
		{
			return "Unable to open channel. " + this.mfomm();
		}

		/// <summary>
		/// Maps the four known reason codes to fixed sentences and formats any other value through
		/// the enum's ToString. The description is appended only when it is shorter than 64
		/// characters, and a period is added if the result does not end with one. For example,
		/// CONNECT_FAILED with "refused" yields "Connect failed. refused.", while a 100-character
		/// description is dropped, leaving "Connect failed.".
		/// </summary>
		public string mfomm()
		{
			string result = "";
			switch (reasonCode)
			{
				case SSH_OPEN_RESULT.SSH_OPEN_ADMINISTRATIVELY_PROHIBITED:
					result = "Administratively prohibited.";
					break;

				case SSH_OPEN_RESULT.SSH_OPEN_CONNECT_FAILED:
					result = "Connect failed.";
					break;

				case SSH_OPEN_RESULT.SSH_OPEN_RESOURCE_SHORTAGE:
					result = "Resource shortage.";
					break;

				case SSH_OPEN_RESULT.SSH_OPEN_UNKNOWN_CHANNEL_TYPE:
					result = "Unknown channel type.";
					break;

				default:
					result = "Error code " + reasonCode.ToString() + ".";
					break;
			}

			// append description
			if (description.Length < 64)
			{
				result = result + " " + description;
				if (!result.EndsWith("."))
					result = result + ".";
			}

			return result;
		}
	}
}
