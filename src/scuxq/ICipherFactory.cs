/*
 * Builds encryptors and decryptors for a TLS 1.3 cipher suite from a secret. Each has an overload
 * that also takes options, and suite details come from the inherited info contract.
 */
using Rebex.Net.Tls13;

namespace scuxq
{
    internal interface ICipherFactory : ICipherSuiteInfo, System.IDisposable
    {
        jmgda CreateEncryptor(StandardCipherSuite suite, nedvp secret, hojdz options);

        jmgda CreateEncryptor(StandardCipherSuite suite, nedvp secret);

        pvrwv CreateDecryptor(StandardCipherSuite suite, nedvp secret, hojdz options);

        pvrwv CreateDecryptor(StandardCipherSuite suite, nedvp secret);
    }
}
