/*
 * Certificate encodings numbered from 1, so 0 names no format.
 */
namespace Rebex.Security.Certificates
{
	public enum CertificateFormat
	{
		Der = 1,
		Base64Der,
		Pfx
	}
}
