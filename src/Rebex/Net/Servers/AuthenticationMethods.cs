using System;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Any is 0x7, the union of the three methods. Extend it whenever a method is added.
	/// </summary>
	[Flags]
	public enum AuthenticationMethods
	{
		None = 0,
		Password = 0x1,
		PublicKey = 0x2,
		External = 0x4,
		/// <summary>
		/// Set by PreAuthentication's AcceptWithoutAuthentication: the user is logged in without
		/// SSH user authentication, the way External methods are.
		/// </summary>
		AuthenticatedWithoutUserAuthentication = External,
		Any = 0x7
	}
}
