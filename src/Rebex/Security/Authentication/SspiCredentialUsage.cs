/*
 * SSPI credential direction bits; setting both asks for inbound and outbound use.
 */
using System;

namespace Rebex.Security.Authentication
{
	[Flags]
	internal enum SspiCredentialUsage
	{
		Inbound = 0x1,
		Outbound = 0x2
	}
}
