/*
 * Disconnect message holding an integer reason code, a description and a tag. Its avrqy override
 * returns false, where the base returns true.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_DISCONNECT
	internal class DisconnectPacket : SshPacket
	{
		private readonly int reasonCode;  // ReasonCode
		private readonly string description;  // Description
		private readonly string tag;  // Tag

		protected override void rjvay(SshBuffer writer)
		{
			writer.ywunq(this.reasonCode);
			writer.gufjw(this.description);
			writer.gufjw(this.tag);
		}

		public DisconnectPacket(SshBuffer reader)
			: base(fpsfw.shhrj)
		{
			try
			{
				this.reasonCode = reader.obqvw();
				
				// some SSH servers forget to send the rest
				try
				{
					// Only NotEnoughDataException is absorbed here. If the description is read but
					// the tag is missing, the description is still replaced by "Disconnecting".
					// Other failures fall through to the outer catch and are wrapped there.
					this.description = reader.dmwvr();
					this.tag = reader.dmwvr();
				}
				catch (NotEnoughDataException)
				{
					// even without description and tag, we have an error code here
					this.description = "Disconnecting";
					this.tag = "";
				}
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public DisconnectPacket(jwrva reasonCode, string description)
			: base(fpsfw.shhrj)
		{
			// The enum reason code is stored as its integer value.
			this.reasonCode = (int)reasonCode;
			this.description = description;
			this.tag = "";
		}

		public int ReasonCode { get { return reasonCode; } }
		public string Description { get { return description; } }

		public override bool avrqy
		{
			get { return false; }
		}
	}
}
