/*
 * Revocation check results numbered from 1, so 0 names no status.
 */
namespace Rebex.Security.Cryptography.Pkcs
{
	public enum RevocationCheckStatus
	{
		IssuerMismatch = 1,
		NotSuitable,
		NotRevoked,
		Revoked
	}
}
