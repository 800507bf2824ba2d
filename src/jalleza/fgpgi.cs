/*
 * Runs the client side of a Diffie-Hellman key exchange over a prime group chosen by number. The
 * instance holds only the group number and hash algorithm. Each sqjek call builds a fresh key
 * pair, rejects primes below the session minimum, swaps public values with the server, then hashes
 * the handshake data and checks the server's signature through base-class helpers.
 */
using System.IO;

using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// DiffieHellmanWithPregeneratedPrime key exchange algorithm.
    /// </summary>
    internal class fgpgi : dvwmf
    {
        /// <summary>
        /// Group number passed to bcvbw to get the prime parameters; its size is checked only by
        /// the minimum-size test in sqjek.
        /// </summary>
        private readonly int group;
        private readonly HashingAlgorithmId hashAlgorithm;

        /// <summary>
        /// Creates an instance of the algorithm.
        /// </summary>
        /// <param name="group">Group ID.</param>
        /// <param name="hostKeyAlgorithm">Host key algorithm.</param>
        /// <param name="hashAlgId">Hash algorithm.</param>
        public fgpgi(int group, string hostKeyAlgorithm, HashingAlgorithmId hashAlgId) : base(hostKeyAlgorithm)
        {
            this.group = group;
            this.hashAlgorithm = hashAlgId;
        }

        /// <summary>
        /// <see cref="dvwmf.sqjek"/> 
        /// </summary>
        public override void sqjek(SshSession session, byte[] clientVersion, byte[] serverVersion, byte[] clientKexInit, byte[] serverKexInit, out posbn keyExchange, out byte[] exchangeHash, out SshPublicKey hostKey)
        {
            session.krrkr(LogLevel.Debug, "Negotiating key.");

            byte[] clientPublicKey;
            byte[] signature;
            byte[] hostKeyBlob;
            byte[] serverPublicKey;

            var algorithm = new AsymmetricKeyAlgorithm();
            try
            {
                var parameters = AsymmetricKeyAlgorithm.bcvbw(this.group);

                algorithm.ImportKey(parameters);

                int minKeySize = session.Parameters.MinimumDiffieHellmanKeySize;
                int realKeySize = algorithm.KeySize;

                session.sidvb(LogLevel.Debug, "Using {0}-bit Diffie-Hellman prime (minimum allowed size is {1} bits).", realKeySize, minKeySize);

                // For example, a 1024-bit prime under a 2048-bit session minimum throws here,
                // before any message is sent to the server.
                if (realKeySize < minKeySize)
                    throw new System.Security.Cryptography.CryptographicException(string.Format("Diffie-Hellman prime size ({0} bits) is smaller than the minimum allowed size ({1} bits).", realKeySize, minKeySize));

                clientPublicKey = ggrxu(algorithm.ckacs());
                
                // send(Q_C, C_TO_S_MARKER)
                var initMessage = new apass(clientPublicKey);
                session.nndfh(initMessage, true);

                // (Q_S)(S_TO_C_MARKER) = read()
                byte[] replyData = session.tdsxz(mudvy.dtqqs);
                var reply = new hqkyb(replyData, 0, replyData.Length, EncodingTools.ASCII);
                signature = reply.gbier();
                hostKeyBlob = reply.shsni();
                serverPublicKey = reply.eenpl();

                byte[] sharedSecret = ggrxu(algorithm.sobpd(serverPublicKey));

                keyExchange = new SharedSecret(this.hashAlgorithm, sharedSecret);
            }
            finally
            {
                // The key pair is needed only for the public value and the secret, so it is
                // released whether the exchange succeeded or threw; later steps use only the byte
                // arrays held in locals.
                algorithm?.Dispose();
            }

            ncdhx(session);

            var hashData = new MemoryStream();
            // The order must match the server's, because the server signs a hash over the same
            // sequence; reordering these writes changes exchangeHash and makes lkkky fail.
            quyoz(hashData, clientVersion);
            quyoz(hashData, serverVersion);
            quyoz(hashData, clientKexInit);
            quyoz(hashData, serverKexInit);
            quyoz(hashData, hostKeyBlob);
            quyoz(hashData, clientPublicKey);
            quyoz(hashData, serverPublicKey);

            exchangeHash = keyExchange.ttnim(hashData.ToArray(), null);

            // lkkky reports failure by returning an exception, not by throwing it, and assigns
            // hostKey through its out parameter.
            var error = lkkky(hostKeyBlob, exchangeHash, signature, out hostKey);
            if (error != null)
                throw error;
        }
    }
}
