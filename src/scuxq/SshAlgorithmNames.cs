/*
 * String constants for SSH algorithm identifiers. They cover ECDSA and ECDH names per curve,
 * Ed25519, curve25519 key exchange, DSS and RSA, X.509 signing names, and a few short lowercase
 * fragments.
 */
namespace scuxq
{
    internal static class SshAlgorithmNames
    {
        public const string EcdsaNistP256 = "ecdsa-sha2-nistp256";

        public const string EcdsaNistP384 = "ecdsa-sha2-nistp384";

        public const string EcdsaNistP521 = "ecdsa-sha2-nistp521";

        public const string EcdsaBrainpoolP256 = "ecdsa-sha2-brainpoolp256r1";

        public const string EcdsaBrainpoolP384 = "ecdsa-sha2-brainpoolp384r1";

        public const string EcdsaBrainpoolP512 = "ecdsa-sha2-brainpoolp512r1";

        public const string EcdsaSecp256k1 = "ecdsa-sha2-secp256k1";

        /// <summary>
        /// Same family as the names above, but the curve is given as a dotted object identifier
        /// instead of a curve name.
        /// </summary>
        public const string EcdsaSecp256k1Oid = "ecdsa-sha2-1.3.132.0.10";

        public const string EcdsaCurve25519 = "ecdsa-sha2-curve25519";

        /// <summary>
        /// Every ECDH name below starts with this prefix, so a prefix test separates the ECDH group
        /// from the ECDSA names above.
        /// </summary>
        public const string EcdhPrefix = "ecdh-";

        public const string EcdhNistP256 = "ecdh-sha2-nistp256";

        public const string EcdhNistP384 = "ecdh-sha2-nistp384";

        public const string EcdhNistP521 = "ecdh-sha2-nistp521";

        public const string EcdhBrainpoolP256 = "ecdh-sha2-brainpoolp256r1";

        public const string EcdhBrainpoolP384 = "ecdh-sha2-brainpoolp384r1";

        public const string EcdhBrainpoolP512 = "ecdh-sha2-brainpoolp512r1";

        public const string EcdhSecp256k1 = "ecdh-sha2-secp256k1";

        public const string EcdhSecp256k1Oid = "ecdh-sha2-1.3.132.0.10";

        /// <summary>
        /// Last ECDH name; it also starts with the ecdh- prefix.
        /// </summary>
        public const string EcdhCurve25519 = "ecdh-sha2-curve25519";

        public const string SshEd25519 = "ssh-ed25519";

        public const string Curve25519Sha256 = "curve25519-sha256";

        public const string SshDss = "ssh-dss";

        public const string SshRsa = "ssh-rsa";

        public const string Ed25519Sha512 = "ed25519-sha512";

        /// <summary>
        /// Short fragments rather than full identifiers, for example the rsa that also appears
        /// inside ssh-rsa.
        /// </summary>
        public const string Rsa = "rsa";

        public const string Dsa = "dsa";

        public const string DiffieHellman = "dh";

        public const string Sha2 = "sha2";

        public const string Separator = "-";

        /// <summary>
        /// X.509 certificate signing names for DSS and RSA keys.
        /// </summary>
        public const string X509SignDss = "x509v3-sign-dss";

        public const string X509SignRsa = "x509v3-sign-rsa";
    }
}
