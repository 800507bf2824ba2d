/*
 * SSH private key formats; numbers match PrivateKeyFormat for shared names, where 3 is RawPkcs8.
 */
namespace Rebex.Net
{
	public enum SshPrivateKeyFormat
	{
		Pkcs8,
		Putty,
		OpenSsh,
		NewOpenSsh = 4,
		PPK3
	}
}
