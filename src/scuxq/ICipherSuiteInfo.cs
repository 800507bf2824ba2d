/*
 * Queries about TLS 1.3 cipher suites: whether one is supported, its cipher, hash, key and AEAD
 * details, and the list of supported suites.
 */
using Rebex.Net.Tls13;
using System;

namespace scuxq
{
    internal interface ICipherSuiteInfo : IDisposable
    {
        qyzeo GetCipherInfo(StandardCipherSuite suite);

        bool IsSupported(StandardCipherSuite suite);

        pqnoy GetHashInfo(StandardCipherSuite suite);

        ozkmc GetKeyInfo(StandardCipherSuite suite);

        wqfrm GetAeadInfo(StandardCipherSuite suite);

        xxntc<StandardCipherSuite> GetSupportedSuites();
    }
}
