using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_REQUEST_SUCCESS
	internal class rkypb : ehtbi
	{
		private int? port;
		public int? Port
		{
			get { return port; }
		}
		protected override void rjvay(fqejj writer)
		{
			// With no port, the body is empty, as in a plain success reply.
			if (port != null) writer.ywunq(port.Value);
		}

		public rkypb(int port)
			: base(fpsfw.nzatj)
		{
			this.port = port;
		}

		public rkypb()
			: base(fpsfw.nzatj)
		{
		}
	}
}
