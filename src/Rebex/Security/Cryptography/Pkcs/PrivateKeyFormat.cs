/*
 * Private key formats numbered 0 to 5, matching SshPrivateKeyFormat for shared names.
 */
namespace Rebex.Security.Cryptography.Pkcs
{
	public enum PrivateKeyFormat
	{
		Base64Pkcs8,
		Putty,
		OpenSsh,
		RawPkcs8 = 3,
		NewOpenSsh,
		PPK3
	}
}
