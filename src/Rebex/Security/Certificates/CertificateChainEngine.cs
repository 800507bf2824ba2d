/*
 * Chain building engine; Auto is -1, outside the 0-based sequence of the others, and CurrentUser
 * is the default.
 */
using System;

namespace Rebex.Security.Certificates
{
	public enum CertificateChainEngine
	{
		CurrentUser,
		LocalMachine,
		[Obsolete("CertificateChainEngine.Native has been deprecated. Please use Rebex.Common.Native assembly instead.", false)]
		Native,
		Auto = -1
	}
}
