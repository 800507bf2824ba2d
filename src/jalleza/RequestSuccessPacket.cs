/*
 * Request success message whose body holds a port number only when the int constructor was used.
 * Otherwise the body is empty.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_REQUEST_SUCCESS
	internal class RequestSuccessPacket : SshPacket
	{
		private int? port;
		public int? Port
		{
			get { return port; }
		}
		protected override void rjvay(SshBuffer writer)
		{
			if (port != null) writer.ywunq(port.Value);
		}

		public RequestSuccessPacket(int port)
			: base(fpsfw.nzatj)
		{
			this.port = port;
		}

		public RequestSuccessPacket()
			: base(fpsfw.nzatj)
		{
		}
	}
}
