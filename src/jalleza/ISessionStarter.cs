/*
 * Supplies an SshAlgorithmCatalog and returns an ISshAuthenticator for an IConnection, an EndPoint
 * and two strings.
 */
using System.Net;
using Rebex.Net;

namespace jalleza
{
	internal interface ISessionStarter
	{
		bool mzofy
		{
			 
			get;
			 
		}

		SshAlgorithmCatalog jvcrf();

		ISshAuthenticator nzzba(IConnection p0, EndPoint p1, string p2, string p3);
	}
}
