/*
 * Certificate inclusion choice; LeaveExisting is -1, and None is the zero default.
 */
namespace Rebex.Security.Cryptography.Pkcs
{
	internal enum CertificateIncludeOption
	{
		LeaveExisting = -1,
		None,
		ExcludeRoot,
		EndCertificateOnly,
		WholeChain
	}
}
