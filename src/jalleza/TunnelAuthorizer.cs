/*
 * Decides whether tunnel requests may go ahead and, for outgoing tunnels, opens the TCP
 * connection. Each method builds TunnelRequestedEventArgs with a request type and raises it
 * through mqoqi on the FileServer. A request goes ahead only when mqoqi returns true and Accept is
 * still true afterwards. When the server is not a FileServer, start-listening and incoming
 * requests are rejected, while an outgoing tunnel proceeds without asking. Rejections and
 * connection outcomes are logged under the Tunnel zone with TunnelingModule as the source type.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Rebex;
using Rebex.Net.Servers;
using Core = Rebex.Net.Servers.Core;
using TEnum = Rebex.Net.Servers.TunnelRequestType;
using TSender = Rebex.Net.Servers.FileServer;
using TArgs = Rebex.Net.Servers.TunnelRequestedEventArgs;

namespace jalleza
{
	/// <exclude/>
	class TunnelAuthorizer
	{
		/// <exclude/>
		public static bool AuthorizeStartListening(Core.Server server, ServerUser user, ServerSession session,
			string hostName, int port)
		{
			Type type = typeof(Core.TunnelingModule);
			string zone = "Tunnel";

			TSender fileServer = server as TSender;
			if (fileServer != null)
			{
				TArgs e = new TArgs(user, session, hostName, port, TEnum.StartListening);
				bool handled = fileServer.mqoqi(session, e);
				// Both the handler's Accept and the event being handled are required; with no
				// handler attached mqoqi reports the event as handled and Accept keeps its default
				// true, so the request is accepted unless a handler refuses it or throws.
				if (e.Accept && handled)
					return true;
			}

			server.olskl(LogLevel.Debug, type, 0, zone,
				"Rejected request to start reverse tunnel listener at '{0}:{1}'.", hostName, port);
			return false;
		}

		/// <exclude/>
		public static bool AuthorizeIncomingTunnel(Core.Server server, ServerUser user, ServerSession session, Socket clientSocket)
		{
			IPEndPoint remoteEndPoint = clientSocket.RemoteEndPoint as IPEndPoint;

			string hostName;
			int port;
			if (remoteEndPoint != null)
			{
				hostName = remoteEndPoint.Address.ToString();
				port = remoteEndPoint.Port;
			}
			else
			{
				hostName = "0.0.0.0";
				port = 0;
			}

			Type type = typeof(Core.TunnelingModule);
			string zone = "Tunnel";

			TSender fileServer = server as TSender;
			if (fileServer != null)
			{
				TArgs e = new TArgs(user, session, hostName, port, TEnum.IncomingTunnel);
				bool handled = fileServer.mqoqi(session, e);
				if (e.Accept && handled)
					return true;
			}

			server.olskl(LogLevel.Debug, type, 0, zone,
				"Rejected reverse tunneling request from '{0}:{1}'.", hostName, port);
			return false;
		}

		/// <exclude/>
		public static bool StartOutgoingTunnel(Core.Server server, ServerUser user, ServerSession session, int id,
			string hostName, int port, Action<ISubsystem> callback)
		{
			Type type = typeof(Core.TunnelingModule);
			string zone = "Tunnel";

			TSender fileServer = server as TSender;
			if (fileServer != null)
			{
				TArgs e = new TArgs(user, session, hostName, port, TEnum.OutgoingTunnel);
				bool handled = fileServer.mqoqi(session, e);
				// A rejection here logs with the channel id and returns before any socket is
				// created.
				if (!(e.Accept && handled))
				{
					server.olskl(LogLevel.Debug, type, id, zone,
						"Rejected tunneling request to '{0}:{1}'.", hostName, port);
					return false;
				}
			}

			try
			{
				// Wraps the caller's callback so that an exception it throws is logged at Info
				// level instead of escaping from the asynchronous completion.
				Action<ISubsystem> complete = channel =>
				{
					try
					{
						callback(channel);
					}
					catch (Exception callbackError)
					{
						server.olskl(LogLevel.Info, type, id, zone,
							"Error while processing channel request: {0}", callbackError);
					}
				};

				// dxxnj may return null; that case goes through xgked below, and endPoint is
				// reassigned inside that callback, which connect reads only when it runs.
				IPEndPoint endPoint = fbpgm.dxxnj(hostName, port);

				// Returns true once BeginConnect is issued, so true does not mean the connection
				// succeeded; the outcome reaches the callback later. A synchronous failure returns
				// false without calling the callback.
				Func<bool> connect = () =>
				{
					try
					{
						Socket socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
						socket.BeginConnect(endPoint, connectResult =>
						{
							ForwardedSocketBridge channel;
							try
							{
								socket.EndConnect(connectResult);
								channel = new ForwardedSocketBridge("direct-tcpip", socket, id, server.LogWriter);
								channel.pkzvj += (sender, args) =>
								{
									if (args.lqysc != null)
										server.olskl(LogLevel.Debug, type, id, zone,
											"Stopped tunnel to '{0}:{1}': {2}", hostName, port, args.lqysc);
									else
										server.olskl(LogLevel.Debug, type, id, zone,
											"Stopped tunnel to '{0}:{1}'.", hostName, port);
								};
							}
							catch (Exception connectError)
							{
								// A failure in EndConnect or in building the bridge hands null to
								// the callback, so the caller still learns the outcome.
								server.olskl(LogLevel.Info, type, id, zone,
									"Unable to connect to '{0}:{1}': {2}", hostName, port, connectError);
								complete(null);
								return;
							}

							// The callback receives the bridge before the start is logged.
							complete(channel);
							server.olskl(LogLevel.Debug, type, id, zone,
								"Started tunnel to '{0}:{1}'.", hostName, port);
						}, null);
						return true;
					}
					catch (Exception socketError)
					{
						server.olskl(LogLevel.Info, type, id, zone,
							"Unable to connect to '{0}:{1}': {2}", hostName, port, socketError);
						return false;
					}
				};

				// Failures are reported in two ways. Once resolution starts, the method returns
				// true and every later failure arrives as callback(null). On the direct path, a
				// failure of connect itself returns false and the callback is not invoked.
				if (endPoint == null)
				{
					fbpgm.xgked(hostName, resolveResult =>
					{
						try
						{
							IPHostEntry entry = fbpgm.nvhbj(resolveResult);
							endPoint = fbpgm.ldhwo(entry, port);
						}
						catch (Exception resolveError)
						{
							server.olskl(LogLevel.Info, type, id, zone,
								"Unable to resolve host name '{0}': {1}", hostName, resolveError);
							complete(null);
							return;
						}

						// By this point the method has already returned, so a failing connect can
						// only be reported by giving the callback null.
						if (!connect())
							complete(null);
					});
				}
				else
				{
					return connect();
				}

				return true;
			}
			catch (Exception error)
			{
				server.OnUnhandledException(session, type, error);
				return false;
			}
		}
	}
}
