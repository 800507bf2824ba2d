/*
 * Builds an outgoing window-adjust message whose body is just the unsigned byte count passed to
 * the constructor. It has no parsing constructor.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_CHANNEL_WINDOW_ADJUST
	internal class ChannelWindowAdjustPacket : utydw
	{
		private readonly uint bytesToAdd;  // Bytes-to-Add

		public override void ofrex(SshBuffer writer)
		{
			writer.xdiih(this.bytesToAdd);
		}

		public ChannelWindowAdjustPacket(uint bytesToAdd)
			: base(fpsfw.pghcx)
		{
			this.bytesToAdd = bytesToAdd;
		}
	}
}
