/*
 * Provides socket helpers for Rebex networking: attaching a log writer to a socket factory,
 * reading connection state, pulling addresses or host names from endpoints, resolving host names,
 * spotting timeouts in exception chains and upgrading a socket to TLS. The class keeps no state of
 * its own. UpgradeToTls first asks CreateCustomSecureSocket for a socket built from a stream
 * factory in the settings, and it falls back to a negotiated TlsSocket only when that call returns
 * null. ResolveAddresses relies on SortAddresses so that IPv4 addresses come before IPv6 ones.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Rebex;
using Rebex.Net;

namespace jalleza
{
	static class SocketHelper
	{
		public static Rebex.Net.ISocketFactory WithLogWriter(Rebex.Net.ISocketFactory factory, Rebex.ILogWriter logWriter)
		{
			// A null factory yields a new Proxy carrying the writer. A factory that is not a Proxy
			// comes back unchanged, without the writer. A Proxy is cloned, so the caller's
			// instance keeps its own LogWriter.
			if (factory == null)
			{
				Rebex.Net.Proxy newProxy = new Rebex.Net.Proxy();
				newProxy.LogWriter = logWriter;
				return newProxy;
			}

			Rebex.Net.Proxy proxy = factory as Rebex.Net.Proxy;
			if (proxy == null)
				return factory;

			Rebex.Net.Proxy clone = proxy.Clone();
			clone.LogWriter = logWriter;
			return clone;
		}
		public static Rebex.Net.SocketState GetConnectionState(Rebex.Net.ISocket socket)
		{
			Rebex.Net.ISocketExt socketExt = socket as Rebex.Net.ISocketExt;

			if (socketExt != null)
				return socketExt.GetConnectionState();

			// Without ISocketExt, only Connected or NotConnected can be reported.
			if (socket.Connected)
				return Rebex.Net.SocketState.Connected;

			return Rebex.Net.SocketState.NotConnected;
		}
		public static System.Net.IPAddress GetAddress(System.Net.EndPoint endPoint)
		{
			System.Net.IPEndPoint ipEndPoint = endPoint as System.Net.IPEndPoint;

			// Non-IP endpoints, such as a DnsEndPoint, yield null here.
			if (ipEndPoint == null)
				return null;
			return ipEndPoint.Address;
		}
		/// <summary>
		/// Puts IPv4 before IPv6 and keeps resolver order within each family, dropping any other
		/// family; for example [v6a, v4a, v6b, v4b] becomes [v4a, v4b, v6a, v6b].
		/// </summary>
		static IList<System.Net.IPAddress> SortAddresses(IPHostEntry hostEntry)
		{
			System.Collections.Generic.List<System.Net.IPAddress> addresses = new System.Collections.Generic.List<System.Net.IPAddress>();

			for (int i = 0;
				i < hostEntry.AddressList.Length;
				i++)
			{
				if (hostEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
					addresses.Add(hostEntry.AddressList[i]);
			}

			for (int i = 0;
				i < hostEntry.AddressList.Length;
				i++)
			{
				if (hostEntry.AddressList[i].AddressFamily == AddressFamily.InterNetworkV6)
					addresses.Add(hostEntry.AddressList[i]);
			}
			return addresses;
		}
		public static IList<System.Net.IPAddress> ResolveAddresses(string host, int port)
		{
			IPEndPoint ipe = fbpgm.dxxnj(host, port);

			// When fbpgm.dxxnj yields an endpoint, its one address is returned and the lookup
			// below is skipped.
			if (ipe != null)
				return (new IPAddress[] { ipe.Address });

			try
			{
				IList<System.Net.IPAddress> addresses = SortAddresses(fbpgm.nxcfz(host));
				// An empty list after filtering is thrown inside the try, so it is wrapped like
				// any other lookup failure.
				if (addresses.Count == 0)
					throw new SocketException(11001);
				return addresses;
			}
			catch (System.Exception ex)
			{
				// Every failure becomes a ProxySocketException with NameResolutionFailure status,
				// and the original is kept as the inner exception.
				throw new Rebex.Net.ProxySocketException("Unable to resolve host name: " + ex.Message, Rebex.Net.ProxySocketExceptionStatus.NameResolutionFailure, ex);
			}
		}
		public static string GetHostName(System.Net.EndPoint endPoint)
		{
			System.Net.IPEndPoint ipEndPoint = endPoint as System.Net.IPEndPoint;

			if (ipEndPoint != null)
			{
				if (ipEndPoint.Address == null)
					return null;
				return ipEndPoint.Address.ToString();
			}

			System.Net.DnsEndPoint dnsEndPoint = endPoint as System.Net.DnsEndPoint;
			if (dnsEndPoint == null)
				return null;
			return dnsEndPoint.Host;
		}
		public static bool IsTimeout(System.Exception exception)
		{
			// Walks the whole InnerException chain, so a timeout wrapped at any depth counts.
			for (System.Exception i = exception;
				i != null;
				i = i.InnerException)
			{
				if (i is System.TimeoutException)
					return true;

				Rebex.Net.NetworkSessionException sessionException = i as Rebex.Net.NetworkSessionException;
				if (sessionException != null && sessionException.Status == Rebex.Net.NetworkSessionExceptionStatus.Timeout)
					return true;

				System.Net.Sockets.SocketException socketException = i as System.Net.Sockets.SocketException;
				// Socket errors are matched on the code returned by fbpgm.moupj, and only 10060
				// counts here.
				if (socketException != null && fbpgm.moupj(socketException) == 10060)
					return true;
			}

			return false;
		}
		public static Rebex.Net.ISocket UpgradeToTls(Rebex.Net.NetworkSession session, Rebex.Net.SslSettings settings, int timeout, Rebex.Net.ISocket socket, Rebex.Net.TlsParameters parameters)
		{
			session.vdkxt(Rebex.LogLevel.Debug, "Info", "Upgrading connection to {0}.", new object[] { parameters.szyfa() });

			// A custom stream factory in the settings takes precedence over the built-in TLS
			// socket.
			Rebex.Net.ISocket customSocket = SocketHelper.CreateCustomSecureSocket(session, settings, socket, parameters);
			if (customSocket != null)
				return customSocket;

			_ = bcodt.osoqm;
			Rebex.Net.TlsSocket tlsSocket = Rebex.Net.TlsSocket.nfcqf(socket, settings.xfsal);
			tlsSocket.Parameters = parameters;
			tlsSocket.Timeout = timeout;
			tlsSocket.LogWriter = session.tjuxq;
			try
			{
				tlsSocket.Negotiate();
			}
			catch
			{
				// Closes the half-negotiated socket before rethrowing, so a failed handshake
				// releases it and keeps the original stack.
				tlsSocket.Close();
				throw;
			}
			session.vdkxt(Rebex.LogLevel.Debug, "Info", "Connection upgraded to {0}.", new object[] { Rebex.Net.TlsCipher.inczl(tlsSocket.Cipher.Protocol) });
			return tlsSocket;
		}
		public static Rebex.Net.ISocket CreateCustomSecureSocket(object owner, Rebex.Net.SslSettings settings, Rebex.Net.ISocket socket, Rebex.Net.TlsParameters parameters)
		{
			System.Func<object, Rebex.Net.TlsParameters, System.IO.Stream, System.IO.Stream> streamFactory = settings.skuaq;
			// Null tells UpgradeToTls to fall back to TlsSocket.
			if (streamFactory == null)
				return null;

			jalleza.jybbv wrappedSocket = socket as jalleza.jybbv;
			// Requires a jalleza.jybbv whose loqzw.wvusl is false; any other socket throws.
			if (wrappedSocket == null || wrappedSocket.loqzw.wvusl)
				throw new System.InvalidOperationException("Unable to acquire transport stream.");

			// The stream owns the socket, so disposing it closes the transport; both timeouts copy
			// socket.Timeout.
			System.Net.Sockets.NetworkStream networkStream = new System.Net.Sockets.NetworkStream(wrappedSocket.loqzw.iwipu(), true);
			networkStream.ReadTimeout = socket.Timeout;
			networkStream.WriteTimeout = socket.Timeout;

			System.IO.Stream secureStream = streamFactory(owner, parameters, networkStream);

			if (secureStream == null)
				throw new System.InvalidOperationException("Unable to acquire custom secure transport stream.");

			// Wraps the secure stream while keeping the original socket's endpoints.
			return new jalleza.vztxk(new jalleza.dnflm(secureStream), socket.LocalEndPoint, socket.RemoteEndPoint);
		}
	}
}
