/*
 * Key encodings numbered from 1, so 0 names no format.
 */
namespace Rebex.Security.Cryptography
{
	public enum AsymmetricKeyFormat
	{
		ECPrivateKey = 0x1,
		RawPublicKey,
		RawPrivateKey
	}
}
