/*
 * SSH public key encodings numbered 0 to 2, with Ssh2Base64 as the default.
 */
namespace Rebex.Net
{
	public enum SshPublicKeyFormat
	{
		Ssh2Base64,
		Ssh2Raw,
		Pkcs8
	}
}
