using System;
using System.ComponentModel;
using Rebex;
using TEnum = Rebex.Net.Servers.TunnelRequestType;
using TSender = Rebex.Net.Servers.FileServer;
using TArgs = Rebex.Net.Servers.TunnelRequestedEventArgs;
using TDelegate = System.EventHandler<Rebex.Net.Servers.TunnelRequestedEventArgs>;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Provides data for the <see cref="FileServer.TunnelRequested"/> event.
	/// </summary>
	public class TunnelRequestedEventArgs : EventArgs
	{
		private TEnum m_type;
		private string m_hostName;
		private int m_port;
		private ServerSession m_session;
		private FileServerUser m_user;
		private bool m_accept;

		/// <summary>
		/// Gets a value indicating whether the request is for an outgoing tunnel to another host.
		/// </summary>
		/// <value>
		/// Returns <see langword="true"/> if <see cref="Type"/> is <see cref="TunnelRequestType.OutgoingTunnel"/>, otherwise
		/// <see langword="false"/>.
		/// </value>
		/// <seealso cref="Type"/>
		/// <seealso cref="IsIncoming"/>
		public bool IsOutgoing { get { return this.Type == TEnum.OutgoingTunnel; } }

		/// <summary>
		/// Gets a value indicating whether the request is for an incoming tunnel.
		/// </summary>
		/// <value>
		/// Returns <c>true</c> if <see cref="Type"/> is <see cref="TunnelRequestType.IncomingTunnel"/>, otherwise returns <c>false</c>.
		/// </value>
		/// <seealso cref="Type"/>
		/// <seealso cref="IsOutgoing"/>
		public bool IsIncoming { get { return this.Type == TEnum.IncomingTunnel; } }

		/// <summary>
		/// Gets the type of the request. Possible values are <see cref="TunnelRequestType.OutgoingTunnel"/>,
		/// <see cref="TunnelRequestType.IncomingTunnel"/> and <see cref="TunnelRequestType.StartListening"/>.
		/// </summary>
		/// <value>
		/// Returns <see cref="TunnelRequestType"/> value, indicating
		/// the type the request.
		/// </value>
		/// <seealso cref="IsOutgoing"/>
		/// <seealso cref="IsIncoming"/>
		public TEnum Type
		{
			get { return this.m_type; }
			private set { this.m_type = value; }
		}

		/// <summary>
		/// Specifies the hostname of the destination or the bind address, in case of <see cref="TunnelRequestType.StartListening"/> request.
		/// </summary>
		/// <value>
		/// Hostname, to which the server is being requested to tunnel the connection or to start a listening on (in case of
		/// <see cref="TunnelRequestType.StartListening"/> request).
		/// </value>
		public string HostName
		{
			get { return this.m_hostName; }
			private set { this.m_hostName = value; }
		}

		/// <summary>
		/// Specifies the TCP port number of the destination or the bind port, in case of <see cref="TunnelRequestType.StartListening"/> request.
		/// </summary>
		/// <value>
		/// TCP port number to which the server is being requested to tunnel the connection or the port on which the server
		/// is being requested to start listening for incoming connections (in case of <see cref="TunnelRequestType.StartListening"/> request).
		/// </value>
		public int Port
		{
			get { return this.m_port; }
			private set { this.m_port = value; }
		}

		/// <summary>
		/// Hidden alias kept next to HostName; it always returns the same value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		/// <exclude/>
        public string RemoteHostName { get { return this.HostName; } }
        
        /// <summary>
        /// Hidden alias of Port; it always returns the same value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		/// <exclude/>
        public int RemotePort { get { return this.Port; } }

		/// <summary>
		/// Gets the <see cref="ServerSession" /> associated with the event.
		/// </summary>
		/// <value>
		/// A <see cref="ServerSession" /> object.
		/// </value>
		public ServerSession Session
		{
			get { return this.m_session; }
			private set { this.m_session = value; }
		}

		/// <summary>
		/// Gets information about the user that initiated the request.
		/// </summary>
		/// <value>
		/// An instance of <see cref="FileServerUser"/> class containing information about the peer of the connection.
		/// </value>
		/// <remarks><see cref="User"/> is <c>null</c> if the user is not a <see cref="FileServerUser"/>.</remarks>
		public FileServerUser User
		{
			get { return this.m_user; }
			private set { this.m_user = value; }
		}

		/// <summary>
		/// Determines whether the request to start the reverse tunnel or to tunnel the connection
		/// to <see cref="HostName"/> on port <see cref="Port"/> should be accepted or rejected.
		/// </summary>
		/// <value>
		/// <b>true</b> to accept the request, <b>false</b> to reject it.
		/// </value>
		/// <remarks>The default value is <c>true</c>, meaning the request is accepted.
		/// Set this to <c>false</c> within the <see cref="FileServer.TunnelRequested"/> event handler to reject the request.</remarks>
		public bool Accept
		{
			get { return this.m_accept; }
			set { this.m_accept = value; }
		}

		/// <summary>
		/// Constructs the event arguments.
		/// </summary>
		/// <param name="user">The <see cref="TArgs.User"/> property.</param>
		/// <param name="session">The <see cref="TArgs.Session"/> property.</param>
		/// <param name="hostName">The <see cref="TArgs.HostName"/> property.</param>
		/// <param name="port">The <see cref="TArgs.Port"/> property.</param>
		/// <param name="type">The type. Possible values are <see cref="TunnelRequestType.OutgoingTunnel"/>,
		/// <see cref="TunnelRequestType.IncomingTunnel"/> and <see cref="TunnelRequestType.StartListening"/>.</param>
		internal TunnelRequestedEventArgs(ServerUser user, ServerSession session, string hostName, int port, TEnum type)
		{
			// Users that are not a FileServerUser become null here, so handlers must allow for a
			// null User.
			this.User = user as FileServerUser;
			this.Session = session;
			// For StartListening this is the bind address; for an incoming tunnel it is the
			// connecting peer's address.
			this.HostName = hostName;
			this.Port = port;
			this.Type = type;
			// Requests start accepted, so a handler that does nothing keeps them accepted; the
			// authorizer also requires the event to report it was handled.
			this.Accept = true;
		}
	}
}
