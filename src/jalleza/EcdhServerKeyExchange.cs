/*
 * Server side of an elliptic-curve Diffie-Hellman exchange that finishes after one client packet.
 * nqawx parses the client's init packet. yxijc makes a one-time ECDH key on curveName and computes
 * the shared secret from the client's point. cpqnb hashes the exchange fields into exchangeHash,
 * and the host key signs that hash for the reply. nosvu and lsjdu return null until nqawx has run.
 */
namespace jalleza
{
    internal class EcdhServerKeyExchange : wsrtt
    {
        private readonly SshAlgorithmCatalog algorithmProvider;
        protected readonly SshServerSession vwtfe;
        protected readonly SshHostKey nonuj;
        private readonly string curveName;
        private readonly int keySize;
        private byte[] sharedSecret;
        private byte[] exchangeHash;
        public override byte[] nosvu
        {
            get
            {
                return sharedSecret;
            }
        }
        public override byte[] lsjdu
        {
            get
            {
                return exchangeHash;
            }
        }
        public EcdhServerKeyExchange(SshServerSession session, SshAlgorithmCatalog algorithmProvider, SshHostKey serverKey, string curve, int keySize)
        {
            vwtfe = session;
            this.algorithmProvider = algorithmProvider;
            nonuj = serverKey;
            curveName = curve;
            this.keySize = keySize;
        }
        public override bool nqawx(fpsfw packetType, SshBuffer packet)
        {
            KexEcdhInitPacket request = new KexEcdhInitPacket(packet);
            byte[] clientPublicKey, serverPublicKey;
            yxijc(request, out clientPublicKey, out serverPublicKey);
            byte[] hostKey = nonuj.pvxnv();
            cpqnb(hostKey, clientPublicKey, serverPublicKey);
            // Signing must follow cpqnb, because lsjdu returns the hash that cpqnb has just set.
            byte[] signature = nonuj.eponx(lsjdu);
            KexEcdhReplyPacket reply = new KexEcdhReplyPacket(hostKey, serverPublicKey, signature);
            vwtfe.mamst(reply, null);
            // False tells the caller that the exchange is complete after this single round, so the
            // caller can go on to new keys.
            return false;
        }
        protected void yxijc(KexEcdhInitPacket request, out byte[] clientPublicKey, out byte[] serverPublicKey)
        {
            using (Rebex.Security.Cryptography.AsymmetricKeyAlgorithm keyAlgorithm = new Rebex.Security.Cryptography.AsymmetricKeyAlgorithm())
            {
                // The generated key exists only inside this using block, so its public point and
                // the shared secret are taken before it is disposed.
                keyAlgorithm.GenerateKey(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, curveName);
                clientPublicKey = request.sdilr();
                serverPublicKey = keyAlgorithm.ckacs();
                sharedSecret = keyAlgorithm.sobpd(clientPublicKey);
            }
        }
        protected void cpqnb(byte[] hostKey, byte[] clientPublicKey, byte[] serverPublicKey)
        {
            SshBuffer writer = new SshBuffer();
            writer.wevyj(rhzee);
            writer.wevyj(tcaob);
            writer.wevyj(sgaah);
            writer.wevyj(fklyv);
            writer.wevyj(hostKey);
            writer.wevyj(clientPublicKey);
            writer.wevyj(serverPublicKey);
            // The secret is written last, with fcjtc rather than the wevyj used for every other
            // field.
            writer.fcjtc(sharedSecret);
            exchangeHash = qrvys.ComputeHash(writer.bzhuz());
        }
    }
}
