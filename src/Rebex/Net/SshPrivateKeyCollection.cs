/*
 * Holds the SSH private keys, with at most one key per host key algorithm value.
 * Certificate-backed keys are stored under their algorithm combined with the Certificate flag, so
 * a plain RSA key and an RSA certificate key can sit side by side. GetSshHostKeyAlgorithm gives
 * the dictionary key for both Add and Remove, so the two agree on where a key lives. Add checks
 * that the platform supports the ECDSA curve or Ed25519 before storing. While IsReadOnly is set
 * through its internal setter, Add, Remove and Clear throw, but Contains, Count and enumeration
 * keep working.
 */
using System;
using System.Collections.Generic;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Net.Servers;
using jalleza;

namespace Rebex.Net
{
    /// <exclude/>
    class SshPrivateKeyCollection : ICollection<SshPrivateKey>
    {
        /// <summary>
        /// Keyed by the value GetSshHostKeyAlgorithm returns; Add refuses a second key that maps to
        /// the same value rather than replacing the first.
        /// </summary>
        private readonly Dictionary<SshHostKeyAlgorithm, SshPrivateKey> dict;
        /// <summary>
        /// Changed only through the internal IsReadOnly setter and checked by Add, Remove and Clear
        /// before they change the dictionary.
        /// </summary>
        bool readOnly;

        /// <exclude/>
        internal SshPrivateKeyCollection()
        {
            dict = new Dictionary<SshHostKeyAlgorithm, SshPrivateKey>();
        }

        /// <exclude/>
        public void Add(SshPrivateKey sshPrivateKey)
        {
            if (sshPrivateKey == null)
                throw new ArgumentNullException("sshPrivateKey");

            // A key with a certificate maps to a combined flag value, or to bare Certificate when
            // the certificate's algorithm or curve is not handled; a key without a certificate
            // maps to its own KeyAlgorithm.
            SshHostKeyAlgorithm algorithm = GetSshHostKeyAlgorithm(sshPrivateKey);
            Certificate certificate = null;
            switch (algorithm)
            {
                // Certificate-backed keys skip the platform curve checks and jump to the shared
                // storing step, carrying the certificate so its private key can be checked there.
                case SshHostKeyAlgorithm.RSA | SshHostKeyAlgorithm.Certificate:
                case SshHostKeyAlgorithm.DSS | SshHostKeyAlgorithm.Certificate:
                case SshHostKeyAlgorithm.ECDsaNistP256 | SshHostKeyAlgorithm.Certificate:
                case SshHostKeyAlgorithm.ECDsaNistP384 | SshHostKeyAlgorithm.Certificate:
                case SshHostKeyAlgorithm.ECDsaNistP521 | SshHostKeyAlgorithm.Certificate:
                    certificate = sshPrivateKey.Certificate;
                    goto case SshHostKeyAlgorithm.RSA;

                // Bare Certificate comes back for a certificate whose key is not RSA or DSA, or is
                // ECDSA on a curve other than the three listed in GetSshHostKeyAlgorithm.
                case SshHostKeyAlgorithm.Certificate:
                    throw new ArgumentException("Unsupported certificate type.");

                case SshHostKeyAlgorithm.ECDsaNistP256:
                    // Each curve case asks whether the platform supports ECDSA on the curve with
                    // that OID before it joins the storing step; an unsupported curve throws
                    // NotSupportedException and nothing is stored.
                    if (AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.2.840.10045.3.1.7", 0))
                        goto case SshHostKeyAlgorithm.RSA;
                    else
                        throw new NotSupportedException("NIST P-256 ECDSA keys are not supported on this platform.");

                case SshHostKeyAlgorithm.ECDsaNistP384:
                    if (AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.34", 0))
                        goto case SshHostKeyAlgorithm.RSA;
                    else
                        throw new NotSupportedException("NIST P-384 ECDSA keys are not supported on this platform.");

                case SshHostKeyAlgorithm.ECDsaNistP521:
                    if (AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.35", 0))
                        goto case SshHostKeyAlgorithm.RSA;
                    else
                        throw new NotSupportedException("NIST P-521 ECDSA keys are not supported on this platform.");

                case SshHostKeyAlgorithm.ECDsaSecp256k1:
                    if (AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.10", 0))
                        goto case SshHostKeyAlgorithm.RSA;
                    else
                        throw new NotSupportedException("Secp256k1 ECDSA keys are not supported on this platform.");

                case SshHostKeyAlgorithm.ED25519:
                    if (AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.EdDsa, "1.3.101.112", 0))
                        goto case SshHostKeyAlgorithm.RSA;
                    else
                        throw new NotSupportedException("ED25519 keys are only supported with a plugin.");

                // Any other algorithm value, including flag combinations not listed above, is
                // rejected.
                default:
                    throw new ArgumentException("Only RSA keys, DSS keys and certificates are supported.");

                // Shared storing step, reached directly for RSA and DSS and by goto from every
                // other accepted case. The read-only check sits here, so an unsupported key
                // reports its support error even on a read-only collection.
                case SshHostKeyAlgorithm.RSA:
                case SshHostKeyAlgorithm.DSS:
                    if (readOnly)
                        throw new InvalidOperationException("Collection is read-only while the server is running.");

                    // A duplicate throws rather than overwriting: adding two plain RSA keys fails
                    // on the second, while a plain RSA key plus an RSA certificate key succeeds
                    // because RSA and RSA|Certificate are different dictionary keys.
                    if (dict.ContainsKey(algorithm))
                        throw new InvalidOperationException(apdrl.kmceu("Already contains a {0} key.", algorithm));

                    // The certificate is non-null only on the certificate cases; one without an
                    // accessible private key is refused before anything is stored.
                    if (certificate != null && certificate.HasPrivateKey() == false)
                        throw new InvalidOperationException("Unable to acquire the private key associated with the certificate.");

                    dict.Add(algorithm, sshPrivateKey);
                    break;
            }
        }

        /// <exclude/>
        public bool Remove(SshPrivateKey sshPrivateKey)
        {
            if (sshPrivateKey == null)
                throw new ArgumentNullException("sshPrivateKey");

            if (readOnly)
                throw new InvalidOperationException("Collection is read-only while the server is running.");

            // Uses the same mapping as Add, so the key is looked up only in the slot it would have
            // been stored in.
            SshHostKeyAlgorithm algorithm = GetSshHostKeyAlgorithm(sshPrivateKey);
            SshPrivateKey storedKey;
            if (!dict.TryGetValue(algorithm, out storedKey))
                return false;

            // Only the same instance that was added is removed; another object with the same
            // algorithm returns false and leaves the stored key in place.
            if (ReferenceEquals(sshPrivateKey, storedKey) == false)
                return false;

            return dict.Remove(algorithm);
        }

        /// <exclude/>
        private static SshHostKeyAlgorithm GetSshHostKeyAlgorithm(SshPrivateKey key)
        {
            // A certificate takes precedence over the key's own algorithm when choosing the
            // dictionary slot.
            Certificate cert = key.Certificate;
            if (cert != null)
            {
                switch (cert.KeyAlgorithm)
                {
                    case KeyAlgorithm.RSA:
                        return SshHostKeyAlgorithm.RSA | SshHostKeyAlgorithm.Certificate;
                    case KeyAlgorithm.DSA:
                        return SshHostKeyAlgorithm.DSS | SshHostKeyAlgorithm.Certificate;
                    case KeyAlgorithm.ECDsa:
                        // ECDSA certificates are told apart by the curve OID that bmdal returns;
                        // any other curve breaks out to the bare Certificate result, which Add
                        // rejects.
                        switch (cert.bmdal())
                        {
                            case "1.2.840.10045.3.1.7":
                                return SshHostKeyAlgorithm.ECDsaNistP256 | SshHostKeyAlgorithm.Certificate;
                            case "1.3.132.0.34":
                                return SshHostKeyAlgorithm.ECDsaNistP384 | SshHostKeyAlgorithm.Certificate;
                            case "1.3.132.0.35":
                                return SshHostKeyAlgorithm.ECDsaNistP521 | SshHostKeyAlgorithm.Certificate;
                        }
                        break;
                }
                return SshHostKeyAlgorithm.Certificate;
            }

            return key.KeyAlgorithm;
        }

        /// <exclude/>
        public void Clear()
        {
            if (readOnly)
                throw new InvalidOperationException("Collection is read-only while the server is running.");

            dict.Clear();
        }

        /// <exclude/>
        public bool Contains(SshPrivateKey sshPrivateKey)
        {
            if (sshPrivateKey == null)
                throw new ArgumentNullException("sshPrivateKey");

            // Searches all stored values without using the algorithm mapping, so the cost grows
            // with the number of stored keys.
            return dict.ContainsValue(sshPrivateKey);
        }

        /// <exclude/>
        void ICollection<SshPrivateKey>.CopyTo(SshPrivateKey[] array, int arrayIndex)
        {
            // Copies the keys in the dictionary's enumeration order, which is not sorted by
            // algorithm.
            this.dict.Values.CopyTo(array, arrayIndex);
        }

        /// <exclude/>
        public int Count
        {
            get { return this.dict.Count; }
        }

        /// <exclude/>
        public bool IsReadOnly
        {
            get { return this.readOnly; }
            // The setter is internal, so callers outside the assembly can read the flag but cannot
            // clear it.
            internal set { this.readOnly = value; }
        }

        /// <exclude/>
        public IEnumerator<SshPrivateKey> GetEnumerator()
        {
            return this.dict.Values.GetEnumerator();
        }

        /// <exclude/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
