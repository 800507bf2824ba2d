namespace Rebex.Net
{
	/// <summary>
	/// Given the acceptable issuer names, this returns the certificate chain to present.
	/// </summary>
	internal interface ICertificateRequestHandler
	{
		Rebex.Security.Certificates.CertificateChain Request(TlsSocket socket, Rebex.Security.Certificates.DistinguishedName[] issuers);
	}
}
