#pragma warning disable 1591, 1570

namespace Rebex.Net.Servers.Core
{
	using System;

	/// <summary>
	/// Provides a base class for all server modules.
	/// </summary>
	public abstract class ServerModule
	{
		/// <summary>
		/// Gets the name of the module.
		/// </summary>
		/// <value>The name of the module.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerModule"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="name"/> is null.</exception> 
		protected ServerModule(string name)
		{
            // A null name is rejected here so that Name is never null for any module.
            if (name == null) throw new ArgumentNullException("name");
			this.Name = name;
		}

		/// <summary>
		/// Returns the default port for this module.
		/// </summary>
		/// <remarks>
		/// Throws <see cref="InvalidOperationException"/> when module does not have a default port.
		/// </remarks>
		public virtual int GetDefaultPort()
		{
			// Modules that listen on a port override this; callers must be ready for this
			// exception otherwise.
			throw new InvalidOperationException("This module does not have a default port.");
		}

		/// <summary>
		/// Creates a host for this module.
		/// </summary>
		/// <param name="server">The server.</param>
		/// <returns>The newly created host.</returns>
		/// <exception cref="NotSupportedException">Host-less modules are not supported yet.</exception>
		protected internal virtual ServerModuleHost CreateHost(Server server)
		{
			// Every module that can be registered on a server must override this to supply its
			// host.
			throw new NotSupportedException("Host-less modules are not supported yet.");
		}
	}
}
