/*
 * Derives key material from a Windows CNG secret agreement and builds an RSA public key blob. In
 * bqasz, DeriveKeyMaterial picks a path by the requested function name. Each path agrees a fresh
 * secret from the two key handles and packs the non-empty parameters into a typed list. DeriveKey
 * then asks BCryptDeriveKey for the output size and then for the bytes, and the secret is disposed
 * when each derivation returns. mzebl turns a PublicKeyInfo into RSA parameters and writes a
 * header, the bit length, the exponent and the modulus into one buffer.
 */
using System;

namespace jalleza {
    using System.Security.Cryptography;
    using mseey;
    using System.Linq;
    using qrijg;
    using puldq;
    using ffvwp.vqpyo;
    using System.Runtime.InteropServices;
    using ipixe;
    using jgech;
    using izyzm.tupvv;
    using waujq;
    using fpkjm;
    using ecqol;
    using pjjqx;
    using it.prtai;
    using gxbgw;
    using dppxm;
    using pfuuh;
    using wceiw;
    using yibaw;
    using dnrse;


    /// <summary>
    /// Holds the local private key and the other party's key, and each derivation runs its own
    /// agreement between them.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal class bqasz : Rebex.Security.Cryptography.KeyMaterialDeriver {
        private readonly dnrse.qqsam otherKeyHandle;

        private readonly dnrse.qqsam privateKeyHandle;

        /// <summary>
        /// Holds the last handle returned by AgreeSecret; each call overwrites it, and the caller's
        /// using block disposes it.
        /// </summary>
        private dnrse.ldpow secretHandle;

        public bqasz(dnrse.qqsam privateKeyHandle, dnrse.qqsam otherKeyHandle) {
            this.privateKeyHandle = privateKeyHandle;
            this.otherKeyHandle = otherKeyHandle;
        }

        [System.Security.SecuritySafeCritical()]
        private void DisposeOtherKey() {
            this.otherKeyHandle.Dispose();
        }

        /// <summary>
        /// Releases the other-party key handle only on explicit disposal; the private key handle is
        /// not disposed here. The base call comes last so its own cleanup still runs.
        /// </summary>
        internal override void tacfa(bool disposing) {
            if (disposing) {
                this.DisposeOtherKey();
            }
            base.tacfa(disposing);
        }

        /// <summary>
        /// Function names are matched exactly and case-sensitively; any other name, null included,
        /// falls through to the exception. TRUNCATE reads no parameters at all.
        /// </summary>
        public override byte[] DeriveKeyMaterial(Rebex.Security.Cryptography.KeyDerivationParameters parameters) {
            switch (parameters.KeyDerivationFunction) {
                case "HASH":
                {
                    return DeriveHash(parameters);
                }
                case "HMAC":
                {
                    return DeriveHmac(parameters);
                }
                case "TLS_PRF":
                {
                    return DeriveTlsPrf(parameters);
                }
                case "TRUNCATE":
                {
                    return DeriveTruncate();
                }
            }
            throw new System.Security.Cryptography.CryptographicException("Unsupported key derivation function.");
        }

        private byte[] DeriveTruncate() {
            using (dnrse.ldpow secret = this.AgreeSecret()) {
                // TRUNCATE takes no parameter entries, so the empty list is passed.
                return DeriveKey(holxl<zuyqm>.oyfgx, secret, "TRUNCATE");
            }
        }

        private byte[] DeriveHmac(Rebex.Security.Cryptography.KeyDerivationParameters parameters) {
            using (dnrse.ldpow secret = this.AgreeSecret()) {
                // An empty HMAC key counts as absent and adds no entry, the same as null.
                bool hasHmacKey = (parameters.HmacKey != null) && (parameters.HmacKey.Length != 0);
                // Each Count method tests the same condition as its Add counterpart, so the array
                // size equals the number of entries written below; change them together.
                int count = (((this.CountHashAlgorithm(parameters) + this.CountSecretPrepend(parameters)) + this.CountSecretAppend(parameters)) + this.CountFlag(hasHmacKey));
                // With no parameters at all, the HASH function is requested instead of HMAC, with
                // an empty list.
                if (count == 0) {
                    return DeriveKey(holxl<zuyqm>.oyfgx, secret, "HASH");
                }
                holxl<zuyqm> list = fzfnn.qytls<zuyqm>(new zuyqm[count]);
                ljkvq<zuyqm, ryavi<zuyqm>> writer = blnea.gszao<zuyqm>(list.ixmci);
                // Entries go in a fixed order: hash algorithm, prepend, append, then the HMAC key.
                AddHashAlgorithm(parameters, ref writer);
                AddSecretPrepend(parameters, ref writer);
                AddSecretAppend(parameters, ref writer);
                if (hasHmacKey) {
                    zuyqm item = new zuyqm(dnrse.xcwji.gxvlb, parameters.HmacKey);
                    writer.jcgbv(item);
                }
                return DeriveKey(list, secret, "HMAC");
            }
        }

        private byte[] DeriveTlsPrf(Rebex.Security.Cryptography.KeyDerivationParameters parameters) {
            // Label and seed are both mandatory; null and zero-length arrays are rejected before
            // any secret is agreed.
            if (((parameters.rwsvd == null) || (parameters.rwsvd.Length == 0))) {
                throw new System.Security.Cryptography.CryptographicException("Label required.");
            }
            if (((parameters.whgrf == null) || (parameters.whgrf.Length == 0))) {
                throw new System.Security.Cryptography.CryptographicException("Seed required.");
            }
            using (dnrse.ldpow secret = this.AgreeSecret()) {
                // A version of zero means none was given, so no version entry is written.
                bool hasVersion = (parameters.xvowu != 0);
                // Label and seed always take two slots, so count is at least 2; a version plus a
                // hash algorithm gives 4.
                int count = (((2 + this.CountHashAlgorithm(parameters)) + this.CountFlag(hasVersion)));
                if (count == 0) {
                    return DeriveKey(holxl<zuyqm>.oyfgx, secret, "HASH");
                }
                holxl<zuyqm> list = fzfnn.qytls<zuyqm>(new zuyqm[count]);
                ljkvq<zuyqm, ryavi<zuyqm>> writer = blnea.gszao<zuyqm>(list.ixmci);
                zuyqm label = new zuyqm(dnrse.xcwji.nskgd, parameters.rwsvd);
                writer.jcgbv(label);
                zuyqm seed = new zuyqm(dnrse.xcwji.wmiyt, parameters.whgrf);
                writer.jcgbv(seed);
                if (hasVersion) {
                    zuyqm version = new zuyqm(dnrse.xcwji.hzgxn, parameters.xvowu);
                    writer.jcgbv(version);
                }
                AddHashAlgorithm(parameters, ref writer);
                return DeriveKey(list, secret, "TLS_PRF");
            }
        }

        private int CountFlag(bool flag) {
            return flag ? 1 : 0;
        }

        private static byte[] DeriveKey(holxl<zuyqm> list, dnrse.ldpow secret, string function) {
            // When the list reports ljzfm, no buffer is built and the shared impsa.cfsqa
            // description is passed. Otherwise the buffer wraps the entries and is disposed in
            // finally, even when a native call fails.
            impsa buffer = (list.ljzfm ? null : (new impsa(list)));
            try {
                dnrse.uvngs description = ((buffer != null) ? buffer.fdusk() : impsa.cfsqa);
                uint length = 0;
                // The first call passes no output array and zero size, so the native API reports
                // the needed length in length.
                CheckStatus(dnrse.BCryptDeriveKey(secret, function, ref description, null, 0, out length, 0));
                byte[] result = new byte[((int)(length))];
                // The second call writes into an array sized from the first call's length.
                CheckStatus(dnrse.BCryptDeriveKey(secret, function, ref description, result, length, out length, 0));
                return result;
            }
            finally {
                if ((buffer != null)) {
                    ((System.IDisposable)(buffer)).Dispose();
                }
            }
        }

        private byte[] DeriveHash(Rebex.Security.Cryptography.KeyDerivationParameters parameters) {
            using (dnrse.ldpow secret = this.AgreeSecret()) {
                // Entries are written in the order hash algorithm, prepend, append; with none of
                // them, the count==0 branch passes the empty list.
                int count = ((this.CountHashAlgorithm(parameters) + this.CountSecretPrepend(parameters)) + this.CountSecretAppend(parameters));
                if (count == 0) {
                    return DeriveKey(holxl<zuyqm>.oyfgx, secret, "HASH");
                }
                holxl<zuyqm> list = fzfnn.qytls<zuyqm>(new zuyqm[count]);
                ljkvq<zuyqm, ryavi<zuyqm>> writer = blnea.gszao<zuyqm>(list.ixmci);
                AddHashAlgorithm(parameters, ref writer);
                AddSecretPrepend(parameters, ref writer);
                AddSecretAppend(parameters, ref writer);
                return DeriveKey(list, secret, "HASH");
            }
        }

        private int CountSecretAppend(Rebex.Security.Cryptography.KeyDerivationParameters parameters) {
            if ((parameters.SecretAppend == null) || (parameters.SecretAppend.Length == 0)) {
                return 0;
            }
            return 1;
        }

        private int CountSecretPrepend(Rebex.Security.Cryptography.KeyDerivationParameters parameters) {
            if ((parameters.SecretPrepend == null) || (parameters.SecretPrepend.Length == 0)) {
                return 0;
            }
            return 1;
        }

        private int CountHashAlgorithm(Rebex.Security.Cryptography.KeyDerivationParameters parameters) {
            // A zero value means no hash algorithm was chosen.
            if (parameters.HashAlgorithm == 0) {
                return 0;
            }
            return 1;
        }

        private static void AddSecretAppend(Rebex.Security.Cryptography.KeyDerivationParameters parameters, ref ljkvq<zuyqm, ryavi<zuyqm>> writer) {
            if ((parameters.SecretAppend != null) && (parameters.SecretAppend.Length != 0)) {
                zuyqm item = new zuyqm(dnrse.xcwji.wjmef, parameters.SecretAppend);
                writer.jcgbv(item);
            }
        }

        private static void AddSecretPrepend(Rebex.Security.Cryptography.KeyDerivationParameters parameters, ref ljkvq<zuyqm, ryavi<zuyqm>> writer) {
            if ((parameters.SecretPrepend != null) && (parameters.SecretPrepend.Length != 0)) {
                zuyqm item = new zuyqm(dnrse.xcwji.ltawd, parameters.SecretPrepend);
                writer.jcgbv(item);
            }
        }

        private static void AddHashAlgorithm(Rebex.Security.Cryptography.KeyDerivationParameters parameters, ref ljkvq<zuyqm, ryavi<zuyqm>> writer) {
            if (parameters.HashAlgorithm != 0) {
                // The algorithm is passed as its ToString text, not as a number.
                zuyqm item = new zuyqm(dnrse.xcwji.ivtyg, parameters.HashAlgorithm.ToString());
                writer.jcgbv(item);
            }
        }

        /// <summary>
        /// Every native status in this class passes through dnrse.fkjzp before any result is used.
        /// </summary>
        private static void CheckStatus(uint status) {
            dnrse.fkjzp(status);
        }

        private dnrse.ldpow AgreeSecret() {
            // Each call runs a fresh agreement between the private key and the other key, and the
            // returned handle replaces the one in secretHandle.
            CheckStatus(dnrse.BCryptSecretAgreement(privateKeyHandle, otherKeyHandle, out secretHandle, 0));
            return secretHandle;
        }
    }
}
namespace jalleza {
    using System.Security.Cryptography;
    using mseey;
    using System.Linq;
    using qrijg;
    using puldq;
    using ffvwp.vqpyo;
    using System.Runtime.InteropServices;
    using ipixe;
    using jgech;
    using izyzm.tupvv;
    using waujq;
    using fpkjm;
    using ecqol;
    using pjjqx;
    using it.prtai;
    using gxbgw;
    using dppxm;
    using pfuuh;
    using wceiw;
    using yibaw;


    /// <summary>
    /// Builds RSA public key blobs from PublicKeyInfo; the opposite conversion is not offered.
    /// </summary>
    internal class mzebl : ikkho {
        /// <summary>
        /// Any call throws NotSupportedException, and no encoded key is read.
        /// </summary>
        public Rebex.Security.Cryptography.Pkcs.PublicKeyInfo yfoqu(byte[] encodedKey) {
            throw new System.NotSupportedException();
        }

        public byte[] yliwb(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo) {
            // A null argument is rejected before GetRSAParameters is reached.
            if (publicKeyInfo == null) {
                throw new System.ArgumentNullException("publicKeyInfo");
            }
            // Only the modulus and exponent of the returned parameters are written out.
            System.Security.Cryptography.RSAParameters rsaParameters = publicKeyInfo.GetRSAParameters();
            return ExportRsaPublicKeyBlob(ref rsaParameters);
        }

        private byte[] ExportRsaPublicKeyBlob(ref System.Security.Cryptography.RSAParameters rsaParameters) {
            qigcu.volpy(ref rsaParameters);
            // Capacity is the size of iyfws.xgcws plus the modulus length, with no room beyond
            // that.
            SshBuffer writer = new SshBuffer(new byte[(Marshal.SizeOf(typeof(iyfws.xgcws)) + rsaParameters.Modulus.Length)]);
            // Fixed header values come first, then the bit length, the 4-byte exponent and the
            // modulus.
            writer.zpmsz(6);
            writer.zpmsz(2);
            writer.cygev(0);
            writer.vhhzx(0xA400);
            writer.vhhzx(0x31415352);
            // The bit length comes from the byte count, so a 256-byte modulus gives 2048, and a
            // leading zero byte in Modulus would still count toward it.
            int bitLength = (rsaParameters.Modulus.Length * 8);
            writer.vhhzx(bitLength);
            byte[] exponent = new byte[4];
            // The big-endian exponent is right-aligned in 4 bytes and then reversed to
            // little-endian: 01 00 01 becomes 00 01 00 01, then 01 00 01 00. An exponent longer
            // than 4 bytes makes the start index negative, and Array.Copy throws.
            System.Array.Copy(rsaParameters.Exponent, 0, exponent, (exponent.Length - rsaParameters.Exponent.Length), rsaParameters.Exponent.Length);
            System.Array.Reverse(exponent, 0, exponent.Length);
            writer.zqixt(exponent);
            byte[] modulus = ByteArrayHelper.awwoa(rsaParameters.Modulus, 0, rsaParameters.Modulus.Length);
            // The modulus is likewise reversed from big-endian RSAParameters order to
            // little-endian.
            System.Array.Reverse(modulus, 0, modulus.Length);
            writer.zqixt(modulus);
            return writer.bzhuz();
        }
    }
}
