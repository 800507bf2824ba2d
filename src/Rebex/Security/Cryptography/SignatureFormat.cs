/*
 * Signature encodings numbered from 1, so 0 names no format.
 */
namespace Rebex.Security.Cryptography
{
	public enum SignatureFormat
	{
		Raw = 0x1,
		Pkcs
	}
}
