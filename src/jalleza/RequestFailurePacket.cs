/*
 * Request failure message with an empty body, so only the type byte is sent.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_REQUEST_FAILURE
	internal class RequestFailurePacket : SshPacket
	{
		protected override void rjvay(SshBuffer writer)
		{
			// empty body
		}

		public RequestFailurePacket()
			: base(fpsfw.acmax)
		{
		}
	}
}
