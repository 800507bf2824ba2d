/*
 * Service accept message whose body is one service-name string. Its layout matches
 * ServiceRequestPacket; only the type code differs, fpsfw.advgy here.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_SERVICE_ACCEPT
	internal class ServiceAcceptPacket : SshPacket
	{
		private readonly string serviceName;  // ServiceName

		protected override void rjvay(SshBuffer writer)
		{
			writer.gufjw(this.serviceName);
		}

		public ServiceAcceptPacket(SshBuffer reader)
			: base(fpsfw.advgy)
		{
			try
			{
				this.serviceName = reader.dmwvr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public ServiceAcceptPacket(string serviceName)
			: base(fpsfw.advgy)
		{
			this.serviceName = serviceName;
		}

		public string ServiceName { get { return serviceName; } }
	}
}
