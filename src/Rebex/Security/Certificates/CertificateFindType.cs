/*
 * Flags enum whose single member, SubjectKeyIdentifier, is 0 and so also the default.
 */
using System;

namespace Rebex.Security.Certificates
{
	[Flags]
	public enum CertificateFindType : long
	{
		SubjectKeyIdentifier
	}
}
