/*
 * Builds TLS handshake extension blocks into an SshBuffer and holds helpers for choosing elliptic
 * curves and signature schemes. Most writers follow one pattern: write a 16-bit type value,
 * reserve a length slot, append entries, then seek back through jrdfk to fill in the lengths and
 * restore the write position. The signature and curve writers decide what to emit from the
 * negotiated cipher-suite mask and the TlsParameters filters. The curve helpers (kfhev, pfiao,
 * savsf, bcoue) map vdzqe values to TlsEllipticCurve values, OIDs and key sizes, then check
 * whether the platform supports ECDH for them.
 */
using System;
using System.Collections.Generic;

namespace jalleza
{
    static class frpst
    {
        /// <summary>
        /// Writes type 23 followed by a zero length, an extension with an empty body.
        /// </summary>
        public static void lpoyg(SshBuffer p0)
        {
            p0.xgiaf(23);
            p0.xgiaf(0);
        }

        /// <summary>
        /// Either array may be null and counts as empty. The outer length covers the one-byte inner
        /// length plus the data. For example, 12 + 12 bytes gives 25 as the outer length and 24 as
        /// the inner length. Because the inner length is cast to a byte, the combined data must
        /// stay at or below 255 bytes.
        /// </summary>
        public static void bbuky(SshBuffer p0, byte[] p1, byte[] p2)
        {
            var length = ((p1 != null) ? p1.Length : 0) + ((p2 != null) ? p2.Length : 0);
            p0.xgiaf(0xff01);
            p0.xgiaf((ushort)(length + 1));
            p0.zpmsz((byte)length);
            if (p1 != null)
            {
                p0.zqixt(p1);
            }
            if (p2 != null)
            {
                p0.zqixt(p2);
            }
        }

        /// <summary>
        /// Writes type 13 and a list of signature schemes filtered by the key types that appear in
        /// the cipher-suite mask p2. Length slots are patched once the entries are known.
        /// </summary>
        public static void hpueo(SshBuffer p0, Rebex.Net.TlsParameters p1, Rebex.Net.TlsCipherSuite p2)
        {
            p0.xgiaf(13);

            // Remember where the length placeholder starts so it can be overwritten after the
            // schemes are written.
            var lengthPosition = p0.jrdfk;
            p0.xdiih(0);

            int count = 0;

            var signatureSchemes = p1.rpyrl().esrbv;

            // p2 is a flags value, so AND-ing it with the union of all RSA-authenticated suites is
            // true if at least one of them is offered.
            bool hasRsaSuite = (p2 & (Rebex.Net.TlsCipherSuite.RSA_EXPORT_WITH_RC4_40_MD5 |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_RC4_128_MD5 |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_RC4_128_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_EXPORT_WITH_RC2_CBC_40_MD5 |
                                      Rebex.Net.TlsCipherSuite.RSA_EXPORT_WITH_DES40_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_DES_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_3DES_EDE_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_EXPORT1024_WITH_DES_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_EXPORT1024_WITH_RC4_56_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_EXPORT_WITH_DES40_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_DES_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_3DES_EDE_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA256 |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA256 |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256 |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256 |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256 |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384 |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_3DES_EDE_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_RC4_128_SHA |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_AES_128_GCM_SHA256 |
                                      Rebex.Net.TlsCipherSuite.RSA_WITH_AES_256_GCM_SHA384 |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256 |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384 |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256 |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384 |
                                      Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 |
                                      Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_CHACHA20_POLY1305_SHA256
                )) != 0;

            bool hasDsaSuite = (p2 & (Rebex.Net.TlsCipherSuite.DHE_DSS_EXPORT_WITH_DES40_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_DES_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_3DES_EDE_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_128_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_256_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_EXPORT1024_WITH_RC4_56_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_RC4_128_SHA |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_128_CBC_SHA256 |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_256_CBC_SHA256 |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_128_GCM_SHA256 |
                                      Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_256_GCM_SHA384
                )) != 0;

            bool hasEcdsaSuite = (p2 & (Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_RC4_128_SHA |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 |
                                        Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256
                )) != 0;

            // The order of these calls sets the order of entries in the list: RSA and ECDSA
            // alternate, and the DSA entry comes only near the end. Each call adds 0 or 1,
            // depending on whether the scheme is configured and usable in TLS 1.2.
            if (hasRsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.jtxkf, p0, signatureSchemes);
            }

            if (hasEcdsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.thhiy, p0, signatureSchemes);
            }

            if (hasRsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.uwdkk, p0, signatureSchemes);
            }

            if (hasEcdsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.qabew, p0, signatureSchemes);
            }

            if (hasRsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.xzvnd, p0, signatureSchemes);
            }

            if (hasEcdsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.hxtsr, p0, signatureSchemes);
            }

            if (hasRsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.oprpt, p0, signatureSchemes);
            }

            if (hasEcdsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.prfld, p0, signatureSchemes);
            }

            if (hasDsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.hzpln, p0, signatureSchemes);
            }

            if (hasEcdsaSuite)
            {
                count += WriteSignatureScheme(rbxnm.wbscv, p0, signatureSchemes);
            }

            // Seek back and write the outer length (list length plus its own 2-byte prefix) and
            // the list byte length. With 3 schemes this writes 8 and then 6. The position is then
            // restored so later writes append after the list.
            var endPosition = p0.jrdfk;
            p0.jrdfk = lengthPosition;

            p0.xgiaf((ushort)(count * 2 + 2));
            p0.xgiaf((ushort)(count * 2));

            p0.jrdfk = endPosition;
        }

        /// <summary>
        /// Returns 1 if it wrote one 16-bit scheme code and 0 otherwise, so callers can sum the
        /// results into an entry count. A key missing from the dictionary, or a scheme not usable
        /// in TLS 1.2, adds nothing to the buffer.
        /// </summary>
        static int WriteSignatureScheme(
            rbxnm key, SshBuffer writer,
            Dictionary<rbxnm, Rebex.Net.TlsSignatureScheme> schemes
        )
        {
            // klroj returns a lookup result: wvusl reports whether the key was found, and iwipu()
            // yields the value.
            var lookup = hpgxy.klroj(schemes, key);
            if (!lookup.wvusl)
            {
                return 0;
            }
            var scheme = lookup.iwipu();
            if (!scheme.IsAvailableInTLS12)
            {
                return 0;
            }
            writer.xgiaf((ushort)scheme.nqwvl.iwipu());
            return 1;
        }

        /// <summary>
        /// Writes type 10 with the supported curves in a fixed order. If at least one curve is
        /// written, it also appends a type 11 block. If no curve is written, the buffer is rolled
        /// back and the method returns false.
        /// </summary>
        public static bool kdjli(SshBuffer writer, Rebex.Net.TlsProtocol protocol, Rebex.Net.TlsParameters parameters)
        {
            // Saved so the whole block can be discarded when no curve qualifies.
            int startPosition = writer.jrdfk;
            writer.xgiaf(10);
            int lengthPosition = writer.jrdfk;
            writer.xdiih(0);
            int count = 0;
            // ghwgi comes first, so by the time cewlm is reached it is already known whether ghwgi
            // was written.
            var curves = new vdzqe[7]
            {
                vdzqe.ghwgi,
                vdzqe.bhxop,
                vdzqe.lgnft,
                vdzqe.cewlm,
                vdzqe.jovac,
                vdzqe.oggbv,
                vdzqe.bfnqn
            };
            bool skipNistP521WithCurve25519 = parameters.uyvoy;
            bool curve25519Written = false;
            for (var index = 0; index < curves.Length; index++)
            {
                var curve = curves[index];
                // When uyvoy is set and ghwgi was accepted, cewlm is left out even if it would
                // otherwise pass miugy.
                if (skipNistP521WithCurve25519 && curve25519Written && curve == vdzqe.cewlm)
                {
                    continue;
                }
                // miugy decides per curve and protocol whether the curve is offered; curves that
                // fail it are skipped without counting.
                if (parameters.miugy(curve, protocol))
                {
                    if (curve == vdzqe.ghwgi)
                    {
                        curve25519Written = true;
                    }
                    writer.xgiaf((ushort)curve);
                    count++;
                }
            }
            // Same patching as the signature list: two curves give an outer length of 6 and an
            // inner length of 4.
            int endPosition = writer.jrdfk;
            writer.jrdfk = lengthPosition;
            writer.xgiaf((ushort)(count * 2 + 2));
            writer.xgiaf((ushort)(count * 2));
            writer.jrdfk = endPosition;
            // Setting dlrra back to the start position drops the type, the lengths and any partial
            // output, so the caller sees nothing written.
            if (count == 0)
            {
                writer.dlrra = startPosition;
                return false;
            }
            // Appends a second block of type 11 with a 2-byte body: a one-byte count of 1 followed
            // by the single entry 0.
            writer.xgiaf(11);
            writer.xgiaf(2);
            writer.zpmsz(1);
            writer.zpmsz(0);
            return true;
        }

        /// <summary>
        /// Null and empty arrays write nothing. Otherwise the array is cast to holxl&lt;string&gt;
        /// and handed to hsdaq.qvkah to serialize.
        /// </summary>
        public static void ajqdk(SshBuffer p0, string[] p1)
        {
            if (p1 != null)
            {
                if (p1.Length != 0)
                {
                    hsdaq.qvkah(p0, (holxl<string>)p1);
                }
            }
        }

        /// <summary>
        /// Null or empty strings write nothing; any other value is passed to hsdaq.wwyrn.
        /// </summary>
        public static void kueki(SshBuffer p0, string p1)
        {
            if (p1 != null)
            {
                if (p1.Length > 0)
                {
                    hsdaq.wwyrn(p0, p1);
                }
            }
        }

        /// <summary>
        /// Returns p0 lengthened to the byte size implied by p1 bits, but only when it is shorter
        /// and the group passes HasWellKnownGroupLayout. In every other case it returns p0
        /// unchanged.
        /// </summary>
        public static byte[] hlrtm(byte[] p0, int p1, Rebex.Security.Cryptography.DiffieHellmanParameters p2)
        {
            var actualBits = p0.Length * 8;
            var expectedBits = p1;

            if (actualBits < expectedBits)
            {
                if (HasWellKnownGroupLayout(p2))
                {
                    // Bits are rounded up to whole bytes. For example, 2048 bits gives 256 bytes
                    // and 1025 bits gives 129. A 255-byte value (2040 bits) checked against 2048
                    // is resized to 256.
                    var byteLength = (p1 + 7) >> 3;
                    p0 = ByteArrayHelper.wxqfe(p0, byteLength);
                }
            }
            return p0;
        }

        /// <summary>
        /// Is true only when P and G have equal lengths over 8 bytes, the first 8 bytes of G are
        /// all 0, and the first 8 bytes of P are all 255. The argument passed from hlrtm is a
        /// non-nullable struct, so .Value always has a value there.
        /// </summary>
        static bool HasWellKnownGroupLayout(Rebex.Security.Cryptography.DiffieHellmanParameters? parameters)
        {
            var result = false;
            var prime = parameters.Value.P;
            var generator = parameters.Value.G;
            if (prime.Length == generator.Length && prime.Length > 8)
            {
                result = true;
                for (var index = 0; index < 8; index++)
                {
                    if (generator[index] != 0 || prime[index] != 255)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// kfhev is evaluated first; an unmapped curve returns false before bcoue is called, thanks
        /// to short-circuit &amp;&amp;. Only ellipticCurve and oid are passed on.
        /// </summary>
        public static bool savsf(Rebex.Net.TlsProtocol protocol, vdzqe curve)
        {
            Rebex.Net.TlsEllipticCurve ellipticCurve;
            string oid;
            string name;
            int keySize;
            return kfhev(
                curve,
                out ellipticCurve,
                out oid,
                out name,
                out keySize
            ) &&
                bcoue(protocol, ellipticCurve, oid);
        }

        /// <summary>
        /// Asks AsymmetricKeyAlgorithm.exxsy how ECDH with this OID is supported and maps that to a
        /// yes or no for the given protocol.
        /// </summary>
        public static bool bcoue(Rebex.Net.TlsProtocol protocol, Rebex.Net.TlsEllipticCurve curve, string oid)
        {
            var support = Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.exxsy(
                Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH,
                oid,
                0
            );

            switch (support)
            {
                // This level of support counts only on Win32NT. There it is accepted on version
                // 6.1 or later, or for any protocol other than TLS 1.2. For example, version 6.0
                // gives false with TLS12 and true with TLS11.
                case aggto.pcsnz:
                    if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    {
                        return false;
                    }
                    var version = Environment.OSVersion.Version;
                    return ((version.Major > 6 || (version.Major == 6 && version.Minor >= 1))
                            || protocol != Rebex.Net.TlsProtocol.TLS12);

                case aggto.umqbn:
                    return true;

                case aggto.unixn:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps the certificate's curve OID from bmdal() to a vdzqe value. These OID strings must
        /// match the ones in kfhev. Any other OID returns the enum's zero value, and ghwgi is never
        /// returned here.
        /// </summary>
        public static vdzqe pfiao(Rebex.Security.Certificates.Certificate certificate)
        {
            var oid = certificate.bmdal();
            switch (oid)
            {
                case "1.2.840.10045.3.1.7":

                    return vdzqe.bhxop;

                case "1.3.132.0.34":

                    return vdzqe.lgnft;

                case "1.3.132.0.35":

                    return vdzqe.cewlm;

                case "1.3.36.3.3.2.8.1.1.7":

                    return vdzqe.jovac;

                case "1.3.36.3.3.2.8.1.1.11":

                    return vdzqe.oggbv;

                case "1.3.36.3.3.2.8.1.1.13":

                    return vdzqe.bfnqn;
            }
            return default(vdzqe);
        }

        /// <summary>
        /// Is the single table linking each vdzqe value to its TlsEllipticCurve, OID string,
        /// display name and key size in bytes. It returns false for unmapped values. The key size
        /// is the coordinate length rounded up to whole bytes, so P-521 gives 66 because 521 bits
        /// need 65.125 bytes.
        /// </summary>
        public static bool kfhev(vdzqe curve, out Rebex.Net.TlsEllipticCurve ellipticCurve, out string oid, out string name, out int keySize)
        {
            switch (curve)
            {
                case vdzqe.bhxop:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.NistP256;
                    oid = "1.2.840.10045.3.1.7";
                    name = "NIST P-256 curve";
                    keySize = 32;
                    break;

                case vdzqe.lgnft:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.NistP384;
                    oid = "1.3.132.0.34";
                    keySize = 48;
                    name = "NIST P-384 curve";
                    break;

                case vdzqe.cewlm:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.NistP521;
                    oid = "1.3.132.0.35";
                    keySize = 66;
                    name = "NIST P-521 curve";
                    break;

                case vdzqe.jovac:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.BrainpoolP256R1;
                    oid = "1.3.36.3.3.2.8.1.1.7";
                    name = "Brainpool P-256 R1 curve";
                    keySize = 32;
                    break;

                case vdzqe.oggbv:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.BrainpoolP384R1;
                    oid = "1.3.36.3.3.2.8.1.1.11";
                    keySize = 48;
                    name = "Brainpool P-384 R1 curve";
                    break;

                case vdzqe.bfnqn:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.BrainpoolP512R1;
                    oid = "1.3.36.3.3.2.8.1.1.13";
                    keySize = 64;
                    name = "Brainpool P-512 R1 curve";
                    break;

                case vdzqe.ghwgi:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.Curve25519;
                    oid = "curve25519";
                    keySize = 32;
                    name = "Curve 25519";
                    break;

                // Every out parameter must still be assigned before returning, so unmapped curves
                // get None, null and 0.
                default:
                    ellipticCurve = Rebex.Net.TlsEllipticCurve.None;
                    oid = null;
                    keySize = 0;
                    name = null;
                    return false;
            }
            return true;
        }
    }
}
