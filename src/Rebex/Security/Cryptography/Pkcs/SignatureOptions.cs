/*
 * Signing switches as separate bits of a long, combinable with OR; 0 turns none on.
 */
using System;

namespace Rebex.Security.Cryptography.Pkcs
{
	[Flags]
	internal enum SignatureOptions : long
	{
		DisableSignedAttributes = 0x1L,
		DisableMicrosoftExtensions = 0x2L,
		DisableSMimeCapabilities = 0x4L,
		SkipCertificateUsageCheck = 0x8L
	}
}
