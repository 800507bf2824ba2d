/*
 * Validation problems as separate bits of a long, so one result can report several at once; 0 has
 * no member and means no problem bit is set.
 */
using System;

namespace Rebex.Security.Cryptography.Pkcs
{
	[Flags]
	internal enum SignatureValidationStatus : long
	{
		CertificateNotValid = 0x1L,
		CertificateNotAvailable = 0x2L,
		UnsupportedDigestAlgorithm = 0x4L,
		UnsupportedSignatureAlgorithm = 0x8L,
		InvalidSignature = 0x10L,
		InvalidKeyUsage = 0x20L,
		ContentTypeMismatch = 0x40L
	}
}
