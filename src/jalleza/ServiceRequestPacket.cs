/*
 * Service request message whose body is one service-name string, under the fpsfw.fclif code. It is
 * either parsed from a buffer or built for sending, and the name is exposed through cdgwh.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_SERVICE_REQUEST
	internal class ServiceRequestPacket : SshPacket
	{
		private readonly string serviceName;  // ServiceName

		protected override void rjvay(SshBuffer writer)
		{
			writer.gufjw(this.serviceName);
		}

		public ServiceRequestPacket(SshBuffer reader)
			: base(fpsfw.fclif)
		{
			try
			{
				serviceName = reader.dmwvr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public ServiceRequestPacket(string serviceName)
			: base(fpsfw.fclif)
		{
			this.serviceName = serviceName;
		}

		public string cdgwh { get { return serviceName; } }
	}
}
