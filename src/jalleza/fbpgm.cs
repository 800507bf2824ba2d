using System;
using System.Net;
using System.Net.Sockets;

namespace jalleza
{
	/// <summary>
	/// Socket and name-resolution helpers.
	/// </summary>
	internal static class fbpgm
	{
		/// <summary>
		/// The Winsock-numbered error code of a socket error (10053 connection aborted, 10054
		/// reset, 10060 timed out ...), the same numbers on every platform.
		/// </summary>
		public static int moupj(SocketException error)
		{
			return (int)error.SocketErrorCode;
		}

		/// <summary>
		/// The end point of a literal IP address; null when the host is a name that must be
		/// resolved.
		/// </summary>
		public static IPEndPoint dxxnj(string host, int port)
		{
			IPAddress address;
			if (!IPAddress.TryParse(host, out address))
			{
				return null;
			}

			return new IPEndPoint(address, port);
		}

		public static IPHostEntry nxcfz(string host)
		{
			return Dns.GetHostEntry(host);
		}

		/// <summary>
		/// Starts resolving a host name; the callback receives the result for nvhbj.
		/// </summary>
		public static IAsyncResult xgked(string host, AsyncCallback callback)
		{
			return Dns.BeginGetHostEntry(host, callback, null);
		}

		public static IPHostEntry nvhbj(IAsyncResult result)
		{
			return Dns.EndGetHostEntry(result);
		}

		/// <summary>
		/// The end point of the first IPv4 address of the entry, else its first address.
		/// </summary>
		public static IPEndPoint ldhwo(IPHostEntry entry, int port)
		{
			IPAddress[] addresses = entry.AddressList;
			if (addresses == null || addresses.Length == 0)
			{
				throw new SocketException(11001);
			}

			for (int i = 0; i < addresses.Length; i++)
			{
				if (addresses[i].AddressFamily == AddressFamily.InterNetwork)
				{
					return new IPEndPoint(addresses[i], port);
				}
			}

			return new IPEndPoint(addresses[0], port);
		}
	}
}
