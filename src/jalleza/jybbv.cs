/*
 * Exposes fgfsd wrappers of a System.Net.Sockets Socket and a Rebex ISocket.
 */
using System.Net.Sockets;
using Rebex.Net;

namespace jalleza
{
	internal interface jybbv
	{
		fgfsd<Socket> loqzw
		{
			 
			get;
			 
		}

		fgfsd<ISocket> ujaiu
		{
			 
			get;
			 
		}
	}
}
