/*
 * Answers bool queries on an SshPublicKey or on two strings, returns ycayd and umcaf results, a
 * string array, and an IKeyboardInteractiveExchange.
 */
using System.Security.Cryptography;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace jalleza
{
	internal interface ISshAuthenticator
	{
		bool gmcek();

		bool nuoay(SshPublicKey p0);

		umcaf xnotl();

		ycayd qmfmt(SshPublicKey p0, byte[] p1, byte[] p2, string p3);

		ycayd cwqli(string p0);

		IKeyboardInteractiveExchange hkyfr();

		bool rjblo(string p0, string p1);

		string[] ibkst();
	}
}
