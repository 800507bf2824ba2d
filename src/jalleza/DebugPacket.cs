/*
 * Debug message carrying a display flag, a message and a tag, in that order. Parsing reads all
 * three fields. The building constructor sets the tag to an empty string, so messages made by it
 * carry an empty tag.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_DEBUG
	internal class DebugPacket : SshPacket
	{
		private readonly bool alwaysDisplay;  // AlwaysDisplay
		private readonly string message;  // Message
		private readonly string tag;  // Tag

		protected override void rjvay(SshBuffer writer)
		{
			writer.xhxwt(this.alwaysDisplay);
			writer.gufjw(this.message);
			writer.gufjw(this.tag);
		}

		public DebugPacket(SshBuffer reader)
			: base(fpsfw.feyla)
		{
			try
			{
				alwaysDisplay = reader.qjcwy();
				message = reader.dmwvr();
				tag = reader.dmwvr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public DebugPacket(bool alwaysDisplay, string message)
			: base(fpsfw.feyla)
		{
			this.alwaysDisplay = alwaysDisplay;
			this.message = message;
			this.tag = "";
		}
	}
}
