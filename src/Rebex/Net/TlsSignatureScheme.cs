/*
 * Describes a set of predefined TLS signature schemes and records which of them the current
 * cryptographic support can use in TLS 1.2 and TLS 1.3. Each instance pairs a name with an
 * optional TLS 1.2 value and an optional TLS 1.3 value. The constructor caches the availability
 * and prehash flags through InitProps by querying hashing and asymmetric-key support. Startup
 * re-runs that check on every predefined instance, because the cached flags do not update on their
 * own. Enumerate then yields, in a fixed order, the predefined schemes whose cached TLS 1.3 flag
 * is set. Equality and hashing use only the name, compared ordinally and ignoring case.
 */
using System;
using System.Collections.Generic;

namespace Rebex.Net
{
    /// <summary>
    /// Represents a TLS signature scheme.
    /// </summary>
    internal sealed class TlsSignatureScheme : IEquatable<TlsSignatureScheme>
    {
        private string _name;
        /// <summary>
        /// Cached result of Tls13IsAvailable; it is set only by InitProps, so it keeps its value
        /// until ReinitializeProps or Startup runs again.
        /// </summary>
        private bool _isAvailableInTLS13;
        /// <summary>
        /// Cached result of Tls12IsAvailable, refreshed at the same points as the TLS 1.3 flag.
        /// </summary>
        private bool _isAvailableInTLS12;
        /// <summary>
        /// Cached result of CheckHashing; it is false whenever there is no TLS 1.2 value.
        /// </summary>
        private bool _isPrehashed;

        /// <summary>
        /// Empty when the scheme has no TLS 1.3 form; Tls13IsAvailable then returns false straight
        /// away.
        /// </summary>
        private Optional<SignatureHandshakeAlgorithm> _tls13SignatureScheme;
        /// <summary>
        /// Empty when the scheme has no TLS 1.2 form, as for the rsa_pss_* and Ed448 instances;
        /// both TLS 1.2 checks then return false.
        /// </summary>
        private Optional<SignatureAlgorithm> _tls12SignatureScheme;

        /// <summary>
        /// Base type initializer
        /// </summary>
        /// <param name="name">Signature schema name.</param>
        public TlsSignatureScheme(string name)
            : this(
            name,
            Tls12SignatureSchemeHelper.GetSignatureScheme(name),
            Tls13SignatureSchemeHelper.GetSignatureScheme(name))
        {
        }

        /// <summary>
        /// Base type initializer
        /// </summary>
        /// <param name="name">Signature schema name.</param>
        /// <param name="tls12SignatureScheme"><see cref="SignatureAlgorithm"/> used for TLS 1.2.</param>
        /// <param name="tls13SignatureScheme"><see cref="SignatureHandshakeAlgorithm"/> used for TLS 1.3.</param>
        internal TlsSignatureScheme(string name, Optional<SignatureAlgorithm> tls12SignatureScheme, Optional<SignatureHandshakeAlgorithm> tls13SignatureScheme)
        {
            // At least one protocol form is required. Dsa_sha1 passes with only a TLS 1.2 value,
            // and Rsa_pss_rsae_sha256 passes with only a TLS 1.3 value; a name that both helpers
            // leave empty throws here.
            if (tls12SignatureScheme.IsEmpty && tls13SignatureScheme.IsEmpty) { throw new ArgumentException("name"); }

            // The two schemes must be stored before InitProps runs, because all three checks read
            // them through the properties.
            Name = name;
            TLS12SignatureScheme = tls12SignatureScheme;
            TLS13SignatureScheme = tls13SignatureScheme;
            // Availability is evaluated here, during construction, so the predefined static
            // instances capture the cryptographic support present when the class's static members
            // are first initialized.
            InitProps();
        }

        /// <summary>
        /// Returns name of the signature.
        /// </summary>
        public string Name { get { return _name; } private set { _name = value; } }

        /// <summary>
        /// Returns true if signature is available for TLS 1.3 protocol.
        /// </summary>
        public bool IsAvailableInTLS13 { get { return _isAvailableInTLS13; } private set { _isAvailableInTLS13 = value; } }

        /// <summary>
        /// Returns true if signature is available for TLS 1.2 protocol.
        /// </summary>
        public bool IsAvailableInTLS12 { get { return _isAvailableInTLS12; } private set { _isAvailableInTLS12 = value; } }

        /// <summary>
        /// Returns <c>true</c> if the TLS 1.2 signature scheme is based on SHA-1.
        /// </summary>
        internal bool IsPrehashed { get { return _isPrehashed; } private set { _isPrehashed = value; } }

        /// <summary>
        /// Gets TLS 1.3 signature algorithm description.
        /// </summary>
        internal Optional<SignatureHandshakeAlgorithm> TLS13SignatureScheme { get { return _tls13SignatureScheme; } private set { _tls13SignatureScheme = value; } }

        /// <summary>
        /// Gets TLS 1.2 signature algorithm description.
        /// </summary>
        internal Optional<SignatureAlgorithm> TLS12SignatureScheme { get { return _tls12SignatureScheme; } private set { _tls12SignatureScheme = value; } }

        /// <summary>Gets signature scheme identifier for RSA PKCS#1 v1.5 with SHA-256.</summary>
        public static TlsSignatureScheme Rsa_pkcs1_sha256 { get; } =
            new TlsSignatureScheme(
                "rsa_pkcs1_sha256",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.RsaPkcs1Sha256,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPkcs1Sha256
                );
        /// <summary>Gets signature scheme identifier for RSA PKCS#1 v1.5 with SHA-384.</summary>
        public static TlsSignatureScheme Rsa_pkcs1_sha384 { get; } =
            new TlsSignatureScheme(
                "rsa_pkcs1_sha384",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.RsaPkcs1Sha384,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPkcs1Sha384
                );
        /// <summary>Gets signature scheme identifier for RSA PKCS#1 v1.5 with SHA-512.</summary>
        public static TlsSignatureScheme Rsa_pkcs1_sha512 { get; } =
            new TlsSignatureScheme(
                "rsa_pkcs1_sha512",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.RsaPkcs1Sha512,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPkcs1Sha512
                );

        /// <summary>Gets signature scheme identifier for ECDSA with secp256r1.</summary>
        public static TlsSignatureScheme Ecdsa_secp256r1_sha256 { get; } =
            new TlsSignatureScheme(
                "ecdsa_secp256r1_sha256",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.EcdsaSecp256r1Sha256,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.EcdsaSecp256r1Sha256
                );
        /// <summary>Gets signature scheme identifier for ECDSA with secp384r1.</summary>
        public static TlsSignatureScheme Ecdsa_secp384r1_sha384 { get; } =
            new TlsSignatureScheme(
                "ecdsa_secp384r1_sha384",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.EcdsaSecp384r1Sha384,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.EcdsaSecp384r1Sha384
                );
        /// <summary>Gets signature scheme identifier for ECDSA with secp521r1.</summary>
        public static TlsSignatureScheme Ecdsa_secp521r1_sha512 { get; } =
            new TlsSignatureScheme(
                "ecdsa_secp521r1_sha512",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.EcdsaSecp521r1Sha512,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.EcdsaSecp521r1Sha512
                );

        /// <summary>Gets signature scheme identifier for RSA PSS RSAE with SHA-256.</summary>
        public static TlsSignatureScheme Rsa_pss_rsae_sha256 { get; } =
            new TlsSignatureScheme(
                "rsa_pss_rsae_sha256",
                Optional<SignatureAlgorithm>.Empty,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPssRsaeSha256
                );
        /// <summary>Gets signature scheme identifier for RSA PSS RSAE with SHA-384.</summary>
        public static TlsSignatureScheme Rsa_pss_rsae_sha384 { get; } =
            new TlsSignatureScheme(
                "rsa_pss_rsae_sha384",
                Optional<SignatureAlgorithm>.Empty,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPssRsaeSha384
                );
        /// <summary>Gets signature scheme identifier for RSA PSS RSAE with SHA-512.</summary>
        public static TlsSignatureScheme Rsa_pss_rsae_sha512 { get; } =
            new TlsSignatureScheme(
                "rsa_pss_rsae_sha512",
                Optional<SignatureAlgorithm>.Empty,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPssRsaeSha512
                );

        /// <summary>Gets signature scheme identifier for EdDSA with curve 25519.</summary>
        public static TlsSignatureScheme Ed25519 { get; } =
            new TlsSignatureScheme(
                "ed25519",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.Ed25519,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.Ed25519
                );
        /// <summary>Gets signature scheme identifier for EdDSA with curve 448.</summary>
        internal static TlsSignatureScheme Ed448 { get; } =
            new TlsSignatureScheme(
                "ed448",
                Optional<SignatureAlgorithm>.Empty,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.Ed448
                );

        /// <summary>Gets signature scheme identifier for RSA PSS PSS with SHA-256.</summary>
        internal static TlsSignatureScheme rsa_pss_pss_sha256 { get; } =
            new TlsSignatureScheme(
                "rsa_pss_pss_sha256",
                Optional<SignatureAlgorithm>.Empty,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPssPssSha256
                );
        /// <summary>Gets signature scheme identifier for RSA PSS PSS with SHA-384.</summary>
        internal static TlsSignatureScheme rsa_pss_pss_sha384 { get; } =
            new TlsSignatureScheme(
                "rsa_pss_pss_sha384",
                Optional<SignatureAlgorithm>.Empty,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPssPssSha384
                );
        /// <summary>Gets signature scheme identifier for RSA PSS PSS with SHA-512.</summary>
        internal static TlsSignatureScheme rsa_pss_pss_sha512 { get; } =
            new TlsSignatureScheme(
                "rsa_pss_pss_sha512",
                Optional<SignatureAlgorithm>.Empty,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPssPssSha512
                );

        /// <summary>Gets signature scheme identifier for legacy RSA SHA-1.</summary>
        public static TlsSignatureScheme Rsa_pkcs1_sha1 { get; } =
            new TlsSignatureScheme(
                "rsa_pkcs1_sha1",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.RsaPkcs1Sha1,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.RsaPkcs1Sha1
                );
        /// <summary>Gets signature scheme identifier for legacy ECDSA SHA-1.</summary>
        public static TlsSignatureScheme Ecdsa_sha1 { get; } =
            new TlsSignatureScheme(
                "ecdsa_sha1",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.EcdsaSha1,
                (Optional<SignatureHandshakeAlgorithm>)SignatureHandshakeAlgorithm.EcdsaSha1
                );
        /// <summary>Gets signature scheme identifier for legacy DSA SHA-1.</summary>
        public static TlsSignatureScheme Dsa_sha1 { get; } =
            new TlsSignatureScheme(
                "dsa_sha1",
                (Optional<SignatureAlgorithm>)SignatureAlgorithm.DsaSha1,
                Optional<SignatureHandshakeAlgorithm>.Empty
                );

        /// <summary>
        /// Lets Startup refresh the cached flags of an existing instance without creating a new
        /// object, so code holding references to the static instances sees the new values.
        /// </summary>
        internal void ReinitializeProps()
        {
            InitProps();
        }

        /// <summary>
        /// Identity is the name alone, so two instances whose names differ only in case are equal
        /// even if their TLS 1.2 or TLS 1.3 values differ.
        /// </summary>
        public bool Equals(TlsSignatureScheme other)
        {
            if (other == null) return false;

            // Same-instance shortcut; the predefined statics are usually compared against
            // themselves, so this avoids the string comparison.
            if (ReferenceEquals(this, other)) return true;

            // OrdinalIgnoreCase must stay in step with the comparer used in GetHashCode, or equal
            // instances could land in different hash buckets.
            return string.Equals(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match; because the class is sealed, only another TlsSignatureScheme gets
            // past this check.
            if (obj.GetType() != GetType()) return false;

            return Equals((TlsSignatureScheme)obj);
        }

        public override int GetHashCode()
        {
            // A null name hashes to 0, since the comparer's GetHashCode cannot be given a null
            // string.
            if (Name == null) return 0;
            // Uses the same case-insensitive comparer as Equals, so "ED25519" and "ed25519"
            // produce equal hashes.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        public override string ToString()
        {
            // Shows only the name; the protocol values and flags are left out.
            return StringUtil.Format("Name: {0}", Name);
        }

        /// <summary>
        /// Returns a lazy sequence, so each flag is read as the caller iterates rather than when
        /// the method is called. Only the TLS 1.3 flag is checked. Under Tls13IsAvailable, Ed448
        /// and the three rsa_pss_pss schemes are never yielded, and Dsa_sha1 is never yielded
        /// because it has no TLS 1.3 value.
        /// </summary>
        internal static IEnumerable<TlsSignatureScheme> Enumerate()
        {
            if (Rsa_pkcs1_sha256.IsAvailableInTLS13) { yield return Rsa_pkcs1_sha256; }
            if (Rsa_pkcs1_sha384.IsAvailableInTLS13) { yield return Rsa_pkcs1_sha384; }
            if (Rsa_pkcs1_sha512.IsAvailableInTLS13) { yield return Rsa_pkcs1_sha512; }
            if (Ecdsa_secp256r1_sha256.IsAvailableInTLS13) { yield return Ecdsa_secp256r1_sha256; }
            if (Ecdsa_secp384r1_sha384.IsAvailableInTLS13) { yield return Ecdsa_secp384r1_sha384; }
            if (Ecdsa_secp521r1_sha512.IsAvailableInTLS13) { yield return Ecdsa_secp521r1_sha512; }
            if (Rsa_pss_rsae_sha256.IsAvailableInTLS13) { yield return Rsa_pss_rsae_sha256; }
            if (Rsa_pss_rsae_sha384.IsAvailableInTLS13) { yield return Rsa_pss_rsae_sha384; }
            if (Rsa_pss_rsae_sha512.IsAvailableInTLS13) { yield return Rsa_pss_rsae_sha512; }
            if (rsa_pss_pss_sha256.IsAvailableInTLS13) { yield return rsa_pss_pss_sha256; }
            if (rsa_pss_pss_sha384.IsAvailableInTLS13) { yield return rsa_pss_pss_sha384; }
            if (rsa_pss_pss_sha512.IsAvailableInTLS13) { yield return rsa_pss_pss_sha512; }
            // The yield order differs from the declaration order, with Rsa_pkcs1_sha1 placed ahead
            // of Ed25519. Callers receive schemes in this order.
            if (Rsa_pkcs1_sha1.IsAvailableInTLS13) { yield return Rsa_pkcs1_sha1; }
            if (Ed25519.IsAvailableInTLS13) { yield return Ed25519; }
            if (Ed448.IsAvailableInTLS13) { yield return Ed448; }
            if (Ecdsa_sha1.IsAvailableInTLS13) { yield return Ecdsa_sha1; }
            if (Dsa_sha1.IsAvailableInTLS13) { yield return Dsa_sha1; }
        }

        /// <summary>
        /// Recomputes the availability of all predefined <see cref="TlsSignatureScheme"/> objects.
        /// </summary>
        internal static void Startup()
        {
            // Every predefined instance is refreshed here, including the internal ones; an
            // instance added later needs a line in this method and one in Enumerate.
            Rsa_pkcs1_sha256.ReinitializeProps();
            Rsa_pkcs1_sha384.ReinitializeProps();
            Rsa_pkcs1_sha512.ReinitializeProps();
            Ecdsa_secp256r1_sha256.ReinitializeProps();
            Ecdsa_secp384r1_sha384.ReinitializeProps();
            Ecdsa_secp521r1_sha512.ReinitializeProps();
            Rsa_pss_rsae_sha256.ReinitializeProps();
            Rsa_pss_rsae_sha384.ReinitializeProps();
            Rsa_pss_rsae_sha512.ReinitializeProps();
            rsa_pss_pss_sha256.ReinitializeProps();
            rsa_pss_pss_sha384.ReinitializeProps();
            rsa_pss_pss_sha512.ReinitializeProps();
            Rsa_pkcs1_sha1.ReinitializeProps();
            Ed25519.ReinitializeProps();
            Ed448.ReinitializeProps();
            Ecdsa_sha1.ReinitializeProps();
            Dsa_sha1.ReinitializeProps();
        }

        /// <summary>
        /// The three flags are independent of each other, so their order here does not matter; each
        /// depends only on the stored scheme values and on current library support.
        /// </summary>
        private void InitProps()
        {
            IsAvailableInTLS13 = Tls13IsAvailable();
            IsAvailableInTLS12 = Tls12IsAvailable();
            IsPrehashed = CheckHashing();
        }

        /// <summary>
        /// Reads only the TLS 1.2 value. A scheme with only a TLS 1.3 form is never marked
        /// prehashed.
        /// </summary>
        private bool CheckHashing()
        {
            if (!TLS12SignatureScheme.HasValue) { return false; }
            // Masks the enum value as a 16-bit number and compares its high byte with 0x02. For
            // example, 0x0201 masks to 0x0200 and returns true, while 0x0401 masks to 0x0400 and
            // returns false.
            return ((ushort)TLS12SignatureScheme.GetValue() & 0xff00) == 0x0200;
        }

        /// <summary>
        /// The three SHA-1 schemes count as available unconditionally. Every other known value
        /// depends on whether the matching hash is supported; for example, RsaPkcs1Sha384 is
        /// available only if SHA-384 is supported.
        /// </summary>
        private bool Tls12IsAvailable()
        {
            if (TLS12SignatureScheme.IsEmpty) { return false; }
            switch (TLS12SignatureScheme.GetValue())
            {
                case SignatureAlgorithm.RsaPkcs1Sha1:
                case SignatureAlgorithm.DsaSha1:
                case SignatureAlgorithm.EcdsaSha1:
                    return true;
                case SignatureAlgorithm.RsaPkcs1Sha256:
                case SignatureAlgorithm.EcdsaSecp256r1Sha256:
                    return Rebex.Security.Cryptography.HashingAlgorithm.IsSupported(Rebex.Security.Cryptography.HashingAlgorithmId.SHA256);
                case SignatureAlgorithm.RsaPkcs1Sha384:
                case SignatureAlgorithm.EcdsaSecp384r1Sha384:
                    return Rebex.Security.Cryptography.HashingAlgorithm.IsSupported(Rebex.Security.Cryptography.HashingAlgorithmId.SHA384);
                case SignatureAlgorithm.RsaPkcs1Sha512:
                case SignatureAlgorithm.EcdsaSecp521r1Sha512:
                // Ed25519 is grouped with the SHA-512 schemes, so in TLS 1.2 its availability
                // follows SHA-512 support, not EdDSA support.
                case SignatureAlgorithm.Ed25519:
                    return Rebex.Security.Cryptography.HashingAlgorithm.IsSupported(Rebex.Security.Cryptography.HashingAlgorithmId.SHA512);
                case SignatureAlgorithm.Ed448:
                    return false;
                // Any value not listed, including ones added to the enum later, is treated as
                // unavailable.
                default:
                    return false;
            }
        }

        /// <summary>
        /// The RSA schemes, both PKCS#1 and PSS RSAE, and the two SHA-1 schemes are available
        /// unconditionally. The ECDSA schemes and Ed25519 are available only if the asymmetric key
        /// provider reports the named curve as supported. Ed448 and the rsa_pss_pss schemes always
        /// return false.
        /// </summary>
        private bool Tls13IsAvailable()
        {
            if (TLS13SignatureScheme.IsEmpty) { return false; }

            switch (TLS13SignatureScheme.GetValue())
            {
                case SignatureHandshakeAlgorithm.RsaPkcs1Sha1:
                case SignatureHandshakeAlgorithm.EcdsaSha1:
                case SignatureHandshakeAlgorithm.RsaPkcs1Sha256:
                case SignatureHandshakeAlgorithm.RsaPkcs1Sha384:
                case SignatureHandshakeAlgorithm.RsaPkcs1Sha512:
                case SignatureHandshakeAlgorithm.RsaPssRsaeSha256:
                case SignatureHandshakeAlgorithm.RsaPssRsaeSha384:
                case SignatureHandshakeAlgorithm.RsaPssRsaeSha512:
                    return true;
                case SignatureHandshakeAlgorithm.EcdsaSecp256r1Sha256:
                    // Only the exact status Supported counts; any other status the availability
                    // query returns makes this scheme unavailable for TLS 1.3.
                    return Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.GetAvailability(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa, "1.2.840.10045.3.1.7", 0) == AlgorithmSupportStatus.Supported;
                case SignatureHandshakeAlgorithm.EcdsaSecp384r1Sha384:
                    return Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.GetAvailability(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.34", 0) == AlgorithmSupportStatus.Supported;
                case SignatureHandshakeAlgorithm.EcdsaSecp521r1Sha512:
                    return Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.GetAvailability(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.35", 0) == AlgorithmSupportStatus.Supported;
                case SignatureHandshakeAlgorithm.Ed25519:
                    // Uses the EdDSA algorithm id rather than ECDsa, with its own curve identifier
                    // string; the final argument is passed as 0 here, as in the ECDSA cases.
                    return Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.GetAvailability(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.EdDsa, "1.3.101.112", 0) == AlgorithmSupportStatus.Supported;
                case SignatureHandshakeAlgorithm.Ed448:
                case SignatureHandshakeAlgorithm.RsaPssPssSha256:
                case SignatureHandshakeAlgorithm.RsaPssPssSha384:
                case SignatureHandshakeAlgorithm.RsaPssPssSha512:
                    return false;
                // Unlisted TLS 1.3 values are treated as unavailable, matching the default of the
                // TLS 1.2 check.
                default:
                    return false;
            }
        }
    }
}
