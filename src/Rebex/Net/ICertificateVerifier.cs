namespace Rebex.Net
{
	/// <summary>
	/// The verdict on the chain for the given common name is returned as a TlsCertificateAcceptance
	/// value.
	/// </summary>
	internal interface ICertificateVerifier
	{
		TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, Rebex.Security.Certificates.CertificateChain certificateChain);
	}
}
