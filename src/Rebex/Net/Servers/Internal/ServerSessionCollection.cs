/*
 * Exposes the server's sessions as an enumerable. Each enumeration calls the server's
 * LockSessions() and enumerates what it returns; nothing is cached here.
 */
namespace Rebex.Net.Servers.Internal
{
	using System.Collections;
	using System.Collections.Generic;
	using Rebex.Net.Servers;
	using Rebex.Net.Servers.Core;

	/// <exclude/>
	internal class ServerSessionCollection : IEnumerable<ServerSession>
	{
		private readonly Server server;

		public ServerSessionCollection(Server server)
		{
			this.server = server;
		}

		public IEnumerator<ServerSession> GetEnumerator()
		{
			return (server.LockSessions()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
	}
}
