/*
 * Holds one set of TLS settings from the Rebex library: allowed cipher suites, protocol, version
 * and three boolean flags; only the constructor assigns them, so instances stay unchanged after
 * creation.
 */
using System;

namespace TinySftpServer
{
    internal class TlsSessionInfo
    {
        private Rebex.Net.TlsCipherSuite _allowedSuites;
        private Rebex.Net.TlsProtocol _protocol;
        private Rebex.Net.TlsVersion _version;
        private bool _secureRenegotiationEnabled;
        private bool _extendedMasterSecretEnabled;
        private bool _tls12ClientHelloExists;

        /// <summary>
        /// No validation happens here, so any combination of values, including a version that
        /// disagrees with the flags, is stored exactly as passed.
        /// </summary>
        public TlsSessionInfo(Rebex.Net.TlsCipherSuite allowedSuites, Rebex.Net.TlsProtocol protocol, Rebex.Net.TlsVersion version, bool secureRenegotiationEnabled, bool extendedMasterSecretEnabled, bool tls12ClientHelloExists)
        {
            // Assigning through the private setters keeps the setters as the single write path
            // into the backing fields.
            AllowedSuites = allowedSuites; Protocol = protocol; Version = version; SecureRenegotiationEnabled = secureRenegotiationEnabled; ExtendedMasterSecretEnabled = extendedMasterSecretEnabled; Tls12ClientHelloExists = tls12ClientHelloExists;
        }

        public Rebex.Net.TlsCipherSuite AllowedSuites { get { return _allowedSuites; } private set { _allowedSuites = value; } }

        public Rebex.Net.TlsProtocol Protocol { get { return _protocol; } private set { _protocol = value; } }

        public Rebex.Net.TlsVersion Version { get { return _version; } private set { _version = value; } }

        public bool SecureRenegotiationEnabled { get { return _secureRenegotiationEnabled; } private set { _secureRenegotiationEnabled = value; } }

        public bool ExtendedMasterSecretEnabled { get { return _extendedMasterSecretEnabled; } private set { _extendedMasterSecretEnabled = value; } }

        /// <summary>
        /// Like the other properties, this exposes a read-only public getter; its private setter is
        /// used only by the constructor.
        /// </summary>
        public bool Tls12ClientHelloExists { get { return _tls12ClientHelloExists; } private set { _tls12ClientHelloExists = value; } }

    }
}
