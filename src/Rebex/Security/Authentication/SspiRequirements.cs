/*
 * SSPI context requirement bits, valued as the matching ISC_REQ flags and combined with OR.
 */
using System;

namespace Rebex.Security.Authentication
{
	[Flags]
	internal enum SspiRequirements
	{
		Delegation = 0x1,
		MutualAuthentication = 0x2,
		Confidentiality = 0x10,
		Connection = 0x800,
		Integrity = 0x10000
	}
}
