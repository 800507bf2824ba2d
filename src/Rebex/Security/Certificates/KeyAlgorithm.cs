/*
 * Key algorithms; Unsupported is -1, and 2 names no member.
 */
namespace Rebex.Security.Certificates
{
	public enum KeyAlgorithm
	{
		Unsupported = -1,
		RSA,
		DSA,
		ECDsa = 3,
		ED25519
	}
}
