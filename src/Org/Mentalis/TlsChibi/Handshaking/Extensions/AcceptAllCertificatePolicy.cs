namespace Org.Mentalis.TlsChibi.Handshaking.Extensions
{
    /// <summary>
    /// Accept all certificate policy.
    /// </summary>
    internal class AcceptAllCertificatePolicy : ICertificatePolicy
    {
        /// <summary>
        /// Validates certificate.
        /// </summary>
        /// <param name="certificate">Certificate.</param>
        /// <param name="issuer">Issuer.</param>
        /// <param name="handshakeType">Type of the handshake.</param>
        /// <returns>Value indicating whether program should continue processing.</returns>
        public bool ValidateCertificate(ICertificate certificate, ICertificate issuer, HandshakeType handshakeType)
        {
            // Every overload returns true without reading its arguments, so processing continues
            // for any certificate, issuer or handshake type, even null ones.
            return true;
        }

        /// <summary>
        /// Validates certificate.
        /// </summary>
        /// <param name="chain">Chain.</param>
        /// <param name="trustedChain">Trusted chain.</param>
        /// <param name="handshakeType">Type of the handshake.</param>
        /// <returns>Value indicating whether program should continue processing.</returns>
        public bool ValidateCertificate(IChain chain, IChain trustedChain, HandshakeType handshakeType)
        {
            // Neither chain is examined, so an empty or unrelated trusted chain still passes.
            return true;
        }

        /// <summary>
        /// Validates certificate.
        /// </summary>
        /// <param name="chain">Chain.</param>
        /// <param name="trustedChain">Trusted chain.</param>
        /// <param name="protocol">Protocol.</param>
        /// <returns>Value indicating whether program should continue processing.</returns>
        public bool ValidateCertificate(IChain chain, IChain trustedChain, SecureProtocol protocol)
        {
            // The protocol value has no effect on the result.
            return true;
        }
    }
}
