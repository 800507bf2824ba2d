/*
 * Resolves a signer identifier to a certificate chain, with an additional store to search.
 */
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	public interface ICertificateFinder
	{
		CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additionalStore);
	}
}
