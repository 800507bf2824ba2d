/*
 * Runs the client side of an elliptic-curve Diffie-Hellman key exchange on a named curve. The
 * secret takes one of two paths. It is either a plain byte secret, or a gevdc deriver that takes
 * over the key pair. Both paths then hash the same handshake fields and verify the server's
 * signature. On the deriver path, verification is tried with two deriver settings before failing.
 */
using System.IO;

using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// ECDH key exchange algorithms.
    /// </summary>
    internal class ypmna : dvwmf
    {
        private readonly string curve;
        private readonly HashingAlgorithmId hashAlgorithm;
        /// <summary>
        /// Curve size in bits, used only to size the deriver output; (keySize + 7) / 8 rounds up,
        /// so 521 gives 66 bytes and 256 gives 32.
        /// </summary>
        private readonly int keySize;

        /// <summary>
        /// Initializes the instance of key exchange algorithm.
        /// </summary>
        /// <param name="hostKeyAlgorithm">Host key algorithm.</param>
        /// <param name="curve">Curve name.</param>
        /// <param name="hashAlgorithm">Hash algorithm.</param>
        /// <param name="keySize">Required key size.</param>
        public ypmna(string hostKeyAlgorithm, string curve, HashingAlgorithmId hashAlgorithm, int keySize) : base(hostKeyAlgorithm)
        {
            this.curve = curve;
            this.hashAlgorithm = hashAlgorithm;
            this.keySize = keySize;
        }

        /// <inheritdoc cref="dvwmf.sqjek"/>
        public override void sqjek(SshSession session, byte[] clientVersion, byte[] serverVersion, byte[] clientKexInit, byte[] serverKexInit, out posbn keyExchange, out byte[] exchangeHash, out SshPublicKey hostKey)
        {
            session.krrkr(LogLevel.Debug, "Negotiating key.");

            var algorithm = new AsymmetricKeyAlgorithm();
            algorithm.yycud(AsymmetricKeyAlgorithmId.Ecc, this.curve, 0);
            byte[] clientPublicKey = algorithm.ckacs();

            // send(Q_C, C_TO_S_MARKER)
            var initMessage = new lrayt(clientPublicKey);
            session.nndfh(initMessage, true);

            // (Q_S)(S_TO_C_MARKER) = read()
            byte[] replyData = session.tdsxz(mudvy.dtqqs);
            var reply = new tdbrj(replyData, 0, replyData.Length, EncodingTools.ASCII);
            byte[] hostKeyBlob = reply.spnyi();
            byte[] serverPublicKey = reply.yjmgp();
            byte[] signature = reply.ubkre();

            // A null result means no raw secret is available, so the exchange goes through a
            // deriver object instead of a byte secret.
            byte[] secret = algorithm.hiswa(serverPublicKey);
            if (secret == null)
            {
                var deriver = algorithm.GetKeyMaterialDeriver(serverPublicKey);
                keyExchange = new gevdc(deriver, algorithm, this.hashAlgorithm);
                // No longer ours.
                algorithm = null;
            }
            else
            {
                byte[] sharedSecret = ByteArrayHelper.vrrbr(secret);
                keyExchange = new SharedSecret(this.hashAlgorithm, sharedSecret);
                // The key pair is disposed only on this branch; on the other branch it was handed
                // to gevdc and must stay alive for the later hash steps.
                algorithm.Dispose();
            }

            ncdhx(session);

            var hashData = new MemoryStream();
            // The field order must match what the server hashed and signed, or verification fails.
            quyoz(hashData, clientVersion);
            quyoz(hashData, serverVersion);
            quyoz(hashData, clientKexInit);
            quyoz(hashData, serverKexInit);
            quyoz(hashData, hostKeyBlob);
            quyoz(hashData, clientPublicKey);
            quyoz(hashData, serverPublicKey);

            var cngExchange = keyExchange as gevdc;
            if (cngExchange != null)
            {
                session.krrkr(LogLevel.Debug, "Using MS CNG key material deriver.");

                // Try different encodings in case of exception.

                var length = (this.keySize + 7) / 8;
                // First try, with setting -1: if the signature verifies, the method returns with
                // exchangeHash and hostKey already set.
                cngExchange.vuloj(length, -1);
                exchangeHash = keyExchange.ttnim(hashData.ToArray(), null);
                if (lkkky(hostKeyBlob, exchangeHash, signature, out hostKey) == null)
                    return;

                // Second try, with setting 0: control falls through to the common path, which
                // rehashes and throws if this also fails.
                cngExchange.vuloj(length, 0);
            }

            exchangeHash = keyExchange.ttnim(hashData.ToArray(), null);
            var error = lkkky(hostKeyBlob, exchangeHash, signature, out hostKey);
            if (error != null)
            {
                if (cngExchange != null)
                {
                    session.krrkr(LogLevel.Info, "Signature validation failed, possibly due to unsuitable key material deriver.");
                    // Marks the error as coming from the deriver path after both settings were
                    // tried, rather than leaving it as a plain signature failure.
                    error.vtncd = "MicrosoftKeyDeriver";
                }

                throw error;
            }
        }
    }
}
