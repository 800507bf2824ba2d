using System;
using System.Net.Sockets;

namespace jalleza
{
	/// <summary>
	/// What an authenticated user may do on the connection service: start a subsystem, forward
	/// ports in both directions, and hand over the user object.
	/// </summary>
	internal interface umcaf
	{
		/// <summary>
		/// Starts the named subsystem (null name for a shell); returns null and an error text when
		/// it cannot be started.
		/// </summary>
		ISubsystem qdkub(string name, string argument, out string error);

		/// <summary>
		/// Whether a reverse (tcpip-forward) listener may be started at the address and port.
		/// </summary>
		bool mlrck(string address, int port);

		/// <summary>
		/// Whether a connection accepted by a reverse listener may be forwarded; gives its token.
		/// </summary>
		bool hrkys(Socket socket, out int token);

		/// <summary>
		/// Creates the worker that pumps an accepted reverse connection.
		/// </summary>
		ForwardedSocketBridge brasj(Socket socket, int token);

		/// <summary>
		/// Starts a direct-tcpip tunnel; the callback receives the worker, or null on failure.
		/// </summary>
		bool mveuc(string address, int port, Action<ISubsystem> callback);

		/// <summary>
		/// The authenticated user.
		/// </summary>
		object tapjz();
	}
}
