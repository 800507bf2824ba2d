/*
 * Opens a TCP listener on the control socket's local address, accepts a single incoming connection
 * and passes it to cagxc. The listenerSocket field is swapped out under the fuqma lock, so obtlj
 * and acyfu each take it at most once.
 */
using System.Net;
using System.Net.Sockets;
using Rebex.Net;

namespace jalleza
{
	internal class spdpa : pkaqj
	{
		private Socket listenerSocket;

		public override EndPoint rmmta(EndPoint endPoint)
		{
			// An IPEndPoint passes to tdfuh as is, while a DnsEndPoint is resolved through hoykc
			// first; any other kind throws.
			switch (endPoint)
			{
			case IPEndPoint iPEndPoint:
				tdfuh(iPEndPoint);
				return iPEndPoint;
			case DnsEndPoint dnsEndPoint:
				{
					IPEndPoint iPEndPoint = hoykc(dnsEndPoint.Host, dnsEndPoint.Port, ProxySocketExceptionStatus.NameResolutionFailure);
					tdfuh(iPEndPoint);
					return iPEndPoint;
				}
			default:
				throw new ProxySocketException("Unsupported endpoint.", ProxySocketExceptionStatus.UnclassifiableError);
			}
		}

		public override EndPoint xkthw(ProxySocket controlSocket)
		{
			IPEndPoint iPEndPoint = (IPEndPoint)controlSocket.LocalEndPoint;
			lock (fuqma)
			{
				// Matching the control socket's address family keeps IPv4 and IPv6 consistent.
				listenerSocket = new Socket(iPEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			}
			if (dzwip.ujyfi)
			{
				if (oukpa.HasValue)
				{
					listenerSocket.ReceiveBufferSize = oukpa.Value;
				}
				if (lsnkh.HasValue)
				{
					listenerSocket.SendBufferSize = lsnkh.Value;
				}
			}
			listenerSocket.SendTimeout = ibmvr;
			listenerSocket.ReceiveTimeout = ibmvr;
			listenerSocket.NoDelay = true;
			rizat.vhpjf(listenerSocket, iPEndPoint.Address);
			// A backlog of zero suits a listener that accepts only one connection.
			listenerSocket.Listen(0);
			return (IPEndPoint)listenerSocket.LocalEndPoint;
		}

		public override EndPoint obtlj()
		{
			Socket socket;
			// Taking the field and clearing it under the lock means a second call throws instead
			// of reusing the listener.
			lock (fuqma)
			{
				socket = listenerSocket;
				listenerSocket = null;
			}
			if (socket == null)
			{
				throw new System.InvalidOperationException("Operation is not allowed in the current state.");
			}
			Socket socket2 = socket.Accept();
			// Accept blocks, and the listener is closed once the single connection arrives.
			socket.Close();
			yvpir param = new yvpir(socket2);
			cagxc(param);
			return socket2.RemoteEndPoint;
		}

		public override void acyfu()
		{
			base.acyfu();
			Socket socket;
			// Only a listener that obtlj has not already taken gets closed here.
			lock (fuqma)
			{
				socket = listenerSocket;
				listenerSocket = null;
			}
			if (socket != null)
			{
				socket.Close();
			}
		}
	}
}
