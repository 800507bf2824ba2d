namespace Rebex.Net.Servers.Core
{
	using Rebex;
	using Rebex.Net.Servers;
	using Rebex.Net.Servers.Internal;
	using System;
	using System.Collections.Generic;
	using System.Net.Sockets;
	using jalleza;

	/// <summary>
	/// Provides a base class for all module host serving implementations.
	/// </summary>
	public abstract class ServerModuleHost : IConnectionHost, IDisposable
	{
		private readonly Server server;
		private readonly List<ServerModule> modules;
		private Action hosting;

		internal abstract IEnumerable<ServerSession> GetActiveSessions();

		/// <summary>
		/// Closes the sessions of this host; called when its last binding is removed.
		/// </summary>
		internal abstract void HandleServerClose();

		/// <summary>
		/// This event is raised when the host is disposed.
		/// </summary>
		internal event Action Hosting
		{
			add
			{
                // Lock-free subscribe: retry until no other thread replaced the delegate between
                // the read and the CompareExchange, so no handler is lost.
                Action threadServiceHosting, comparand;

                threadServiceHosting = this.hosting;
				do
				{
					comparand = threadServiceHosting;
                    threadServiceHosting = System.Threading.Interlocked.CompareExchange<Action>(ref this.hosting, comparand + value, comparand);
				} while (threadServiceHosting != comparand);
			}
			remove
			{
                // Same compare-and-swap loop as add, so a concurrent add or remove is never
                // overwritten.
                Action threadServiceHosting, comparand;

                threadServiceHosting = this.hosting;
				do
				{
					comparand = threadServiceHosting;
					threadServiceHosting = System.Threading.Interlocked.CompareExchange<Action>(ref this.hosting, comparand - value, comparand);
				} while (threadServiceHosting != comparand);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerModuleHost"/> class.
		/// </summary>
		/// <param name="server">The server.</param>
		protected ServerModuleHost(Server server)
		{
			this.server = server;
			this.modules = new List<ServerModule>();
		}

		/// <summary>
		/// Gets a value indicating whether module host has at least one module.
		/// </summary>
		internal bool HasModules
		{
			get { return this.modules.Count > 0; }
		}

		/// <summary>
		/// Adds a module to the host.
		/// </summary>
		/// <param name="module">The module.</param>
		protected internal virtual void Add(ServerModule module)
		{
			this.modules.Add(module);
		}

		/// <summary>
		/// Removes a module from the host.
		/// </summary>
		/// <param name="module">The module.</param>
		protected internal virtual bool Remove(ServerModule module)
		{
			return this.modules.Remove(module);
		}

        /// <summary>
        /// The interface path skips the null, connected and blocking checks done by the public
        /// Accept.
        /// </summary>
        void IConnectionHost.Accept(System.Net.Sockets.Socket socket)
        {
            OnAccepted(socket);
        }

        /// <summary>
        /// Accepts a new external connection.
        /// </summary>
        /// <param name="socket">The socket.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="socket"/> is null.</exception>
        /// <exception cref="System.ArgumentException">Socket not connected.</exception>
        public void Accept(Socket socket)
		{
			if (socket == null) throw new ArgumentNullException("socket");
			if (!socket.Connected) throw new ArgumentException("Socket not connected.", "socket");

			// The socket is switched to blocking mode before it is handed to OnAccepted.
			socket.Blocking = true;
            OnAccepted(socket);
		}

		/// <summary>
		/// Called when an external connection is accepted and it is ready to be processed.
		/// </summary>
		/// <param name="socket">The socket.</param>
		protected internal abstract void OnAccepted(Socket socket);

		void IConnectionHost.Log(LogLevel level, string text, Exception ex)
		{
			// With an exception, the text and the exception are logged together in one formatted
			// entry.
			if (ex != null)
				this.server.WriteSessionLog(level, this.GetType(), 0, "{0} Exception: {1}", text, ex);
			else
				this.server.Trace(level, this.GetType(), 0, text);
		}

		/// <summary>
		/// Base hosts support no subsystems: they return null and set an error text for the client.
		/// </summary>
		internal virtual ISubsystem StartSubsystem(ServerUser user, ServerSession session, string name, out string error)
		{
			error = "Subsystems not supported.";
			return null;
		}

		internal virtual bool ValidateReverseTunnelingRequest(ServerUser user, ServerSession session, string bindAddress, int bindPort)
		{
			return false;
		}

		internal virtual bool CreateReverseChannel(ServerUser user, ServerSession session, Socket socket, out int channelId)
		{
			channelId = 0;
			return false;
		}

		internal virtual ForwardedSocketBridge CreateReverseForwardedTcpIPChannel(ServerSession session, Socket socket, int channelId)
		{
			return null;
		}

		internal virtual bool StartDirectTcpIPChannel(ServerUser user, ServerSession session, string targetHost, int targetPort, Action<ISubsystem> subsystemCallback)
		{
			return false;
		}

		internal virtual void OnDisposingHosting()
		{
			// The delegate is copied to a local first, so a handler removed on another thread
			// between the null check and the call cannot cause a null reference.
			var action = this.hosting;
			if (action != null)
				action();
		}

		/// <summary>
		/// Releases the resources used by this instance.
		/// </summary>
		public void Dispose()
		{
			// Disposing only raises the Hosting event; modules and sessions are left untouched
			// here.
			this.OnDisposingHosting();
		}
	}
}
