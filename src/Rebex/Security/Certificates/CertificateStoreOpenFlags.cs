/*
 * Store open mode; ReadOnly is 0, the value of an unset field.
 */
namespace Rebex.Security.Certificates
{
	public enum CertificateStoreOpenFlags
	{
		ReadOnly,
		ReadWrite
	}
}
