/*
 * Signature padding choice; Default is 0, the value of an unset field.
 */
namespace Rebex.Security.Cryptography
{
	public enum SignaturePaddingScheme
	{
		Default = 0,
		Pkcs1,
		Pss
	}
}
