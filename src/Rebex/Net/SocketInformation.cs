/*
 * Exposes the local and remote endpoints of a wrapped ISocket, reading them from the socket on
 * each access.
 */
using System.Net;

namespace Rebex.Net
{
	internal class SocketInformation
	{
		private readonly ISocket socket;
		public EndPoint LocalEndPoint
		{
			get
			{
				return socket.LocalEndPoint;
			}
		}
		public EndPoint RemoteEndPoint
		{
			get
			{
				return socket.RemoteEndPoint;
			}
		}

		public SocketInformation(ISocket socket)
		{
			this.socket = socket;
		}
	}
}
