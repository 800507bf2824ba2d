/*
 * Drives one SSH key exchange for a session on either side. eikbi builds the local kex-init from
 * the algorithm catalog. xracn takes both kex-init packets and versions, settles every algorithm,
 * builds the SshCipher summary and starts the chosen wsrtt. nqecm then feeds that wsrtt packets 30
 * to 49 until its nqawx returns false, and FinishKeyExchange then derives keys and sends NEWKEYS.
 * xracn must run before any packet reaches nqecm, because keyExchange and hashAlgorithm are set
 * there.
 */
using System;
using Rebex;
using Rebex.Net.Protocols.Ssh;
using Rebex.Security.Cryptography;
using Rebex.Net;
namespace jalleza
{
    internal class SshKeyExchange
    {
        private const int ServerKind = 1;
        /// <summary>
        /// 21 is NEWKEYS, and 30 through 49 is the range that nqecm hands to the key-exchange
        /// method.
        /// </summary>
        private const int NewKeysMessage = 21;
        private const int FirstKeyExchangeMessage = 30;
        private const int LastKeyExchangeMessage = 49;
        private readonly SshAlgorithmCatalog algorithmProvider;
        private readonly SshSession session;
        private readonly uhoth kind;
        private readonly string remoteSoftwareIdentification;
        private byte[] serverVersion;
        private byte[] clientVersion;
        private byte[] clientKexInit;
        private byte[] serverKexInit;
        private SshCipher cipher;
        private SshCipherAlgorithm clientToServerCipher;
        private SshCipherAlgorithm serverToClientCipher;
        private SshMac clientToServerMac;
        private SshMac serverToClientMac;
        private string clientToServerCompression;
        private string serverToClientCompression;
        private bool extensionInfoEnabled;
        /// <summary>
        /// Starts from forceStrictKeyExchange and is renegotiated in xracn only while the session
        /// has no id, so a later exchange keeps the first result; when set, both new packet
        /// transforms get vpdov.
        /// </summary>
        private bool strictKeyExchange;
        private wsrtt keyExchange;
        private HashingAlgorithm hashAlgorithm;
        private bool newKeysSent;
        /// <summary>
        /// Set in xracn when the peer announced a guessed packet that did not match; nqecm then
        /// drops exactly one key-exchange packet and clears the flag.
        /// </summary>
        private bool ignoreGuessedPacket;
        /// <summary>
        /// Holds state.ApplyIncoming between FinishKeyExchange and the peer's NEWKEYS; nqecm calls
        /// it once and then clears it.
        /// </summary>
        private Action switchIncoming;
        private byte[] exchangeHash;
        public byte[] udrfd
        {
            get
            {
                return exchangeHash;
            }
        }
        public bool asbsz
        {
            get
            {
                return strictKeyExchange;
            }
        }
        public SshKeyExchange(SshAlgorithmCatalog algorithmProvider, SshSession session, uhoth kind, string remoteSoftwareIdentification, bool forceStrictKeyExchange)
        {
            this.algorithmProvider = algorithmProvider;
            this.session = session;
            this.kind = kind;
            this.remoteSoftwareIdentification = remoteSoftwareIdentification;
            strictKeyExchange = forceStrictKeyExchange;
        }
        /// <summary>
        /// Only the key-exchange and MAC lists depend on the remote software identification; the
        /// other three lists are the same for every peer.
        /// </summary>
        public KexInitPacket eikbi()
        {
            string[] keyExchangeAlgorithms = algorithmProvider.ormwu(remoteSoftwareIdentification);
            string[] hostKeyAlgorithms = algorithmProvider.kwzpn();
            string[] cipherAlgorithms = algorithmProvider.tiyxb();
            string[] macAlgorithms = algorithmProvider.gfvda(remoteSoftwareIdentification);
            string[] compressionAlgorithms = algorithmProvider.tfdbu();
            return new KexInitPacket(keyExchangeAlgorithms, hostKeyAlgorithms, cipherAlgorithms, macAlgorithms, compressionAlgorithms);
        }
        /// <summary>
        /// Negotiates every algorithm from the two kex-init messages and starts the exchange. Roles
        /// are mapped first: the names are swapped, so the serverVersion, serverKexInit and serverInit
        /// variables hold the client's values and the client* ones the server's, on either side.
        /// Every choice is then made on the server's packet with the client's preference order, and
        /// the hash gets the client fields before the server fields.
        /// </summary>
        public SshCipher xracn(byte[] localVersion, byte[] remoteVersion, KexInitPacket localKexInit, KexInitPacket remoteKexInit)
        {
            KexInitPacket serverInit;
            KexInitPacket clientInit;
            if ((int)kind == ServerKind)
            {
                serverVersion = remoteVersion;
                clientVersion = localVersion;
                serverInit = remoteKexInit;
                clientInit = localKexInit;
            }
            else
            {
                serverVersion = localVersion;
                clientVersion = remoteVersion;
                serverInit = localKexInit;
                clientInit = remoteKexInit;
            }
            // One buffer serializes both packets in turn, and the bytes are kept for jaeyh;
            // clientKexInit receives clientInit's bytes, which under the swapped names is the
            // server's packet.
            SshBuffer writer = new SshBuffer();
            writer.lhamo(clientInit);
            clientKexInit = writer.bzhuz();
            writer.vvmkc();
            writer.lhamo(serverInit);
            serverKexInit = writer.bzhuz();
            writer.vvmkc();
            // pokvs is what FinishKeyExchange uses as the session id, so extension info and strict
            // mode are settled only while no id exists and are kept on later exchanges.
            if (session.pokvs == null)
            {
                extensionInfoEnabled = clientInit.rpqrz(serverInit);
                strictKeyExchange = clientInit.ewynq(serverInit);
            }
            string keyExchangeName = clientInit.gyubo(serverInit);
            string hostKeyName = clientInit.qvwfy(serverInit);
            // The key-exchange object is created only when both names matched; null results are
            // checked below, after all other names are chosen, with the host key reported first.
            if (hostKeyName != null && keyExchangeName != null)
            {
                keyExchange = session.srrmr(keyExchangeName, hostKeyName);
            }
            string clientToServerCipherName = clientInit.yiehw(serverInit);
            string serverToClientCipherName = clientInit.vemym(serverInit);
            string clientToServerMacName = clientInit.agbiq(serverInit);
            string serverToClientMacName = clientInit.qfdtv(serverInit);
            // wasfl gets opposite flags for the two directions, decided by whether kind is riwkk.
            clientToServerCipher = algorithmProvider.wasfl(clientToServerCipherName, kind != uhoth.riwkk);
            serverToClientCipher = algorithmProvider.wasfl(serverToClientCipherName, kind == uhoth.riwkk);
            // A cipher with ncxlh set gets no separate MAC; a missing cipher still goes through
            // MAC selection and then fails at the cipher check below.
            if (clientToServerCipher == null || !clientToServerCipher.ncxlh)
            {
                clientToServerMac = algorithmProvider.cdamu(clientToServerMacName);
            }
            else
            {
                clientToServerMac = null;
            }
            if (serverToClientCipher == null || !serverToClientCipher.ncxlh)
            {
                serverToClientMac = algorithmProvider.cdamu(serverToClientMacName);
            }
            else
            {
                serverToClientMac = null;
            }
            clientToServerCompression = clientInit.zllba(serverInit);
            serverToClientCompression = clientInit.qbdlc(serverInit);
            if (hostKeyName == null)
            {
                throw new SshException(true, true, jwrva.wdftt, "No common host key algorithms.");
            }
            if (keyExchangeName == null || keyExchange == null)
            {
                throw new SshException(true, true, jwrva.wdftt, "No common key exchange algorithms.");
            }
            if (clientToServerCipher == null || serverToClientCipher == null)
            {
                throw new SshException(true, true, jwrva.wdftt, "No common cipher algorithms.");
            }
            if ((clientToServerMac == null && !clientToServerCipher.ncxlh) || (serverToClientMac == null && !serverToClientCipher.ncxlh))
            {
                throw new SshException(true, true, jwrva.wdftt, "No common MAC algorithms.");
            }
            if (clientToServerCompression == null || serverToClientCompression == null)
            {
                throw new SshException(true, true, jwrva.wdftt, "No common compression algorithms.");
            }
            // Example: if both packets agree on emzju and seueg, guessWrong is false and a guessed
            // packet is processed normally. If either differs and the peer set apkzg, the guessed
            // packet is discarded. apkzg is read from remoteKexInit because only the peer's guess
            // can arrive here.
            bool guessWrong = clientInit.emzju != serverInit.emzju || clientInit.seueg != serverInit.seueg;
            ignoreGuessedPacket = remoteKexInit.apkzg & guessWrong;
            // The hash is chosen by the key-exchange name alone; null throws even though every
            // name was negotiated.
            hashAlgorithm = algorithmProvider.qqgxz(keyExchangeName);
            if (hashAlgorithm == null)
            {
                throw new SshException(false, jwrva.wdftt, "Wrong key exchange algorithms.");
            }
            HashingAlgorithmId hashId;
            int minimumGroupSize, maximumGroupSize;
            string curve;
            SshKeyExchangeAlgorithm keyExchangeAlgorithm = SshCipher.ibcgz(keyExchangeName, out hashId, out minimumGroupSize, out maximumGroupSize, out curve);
            SshHostKeyAlgorithm hostKeyAlgorithm = SshCipher.bbahc(hostKeyName);
            // SshCipher takes the server-to-client arguments before the client-to-server ones, and
            // each compression flag is true for any name other than "none".
            cipher = new SshCipher(serverToClientMac, clientToServerMac, serverToClientCipher, clientToServerCipher, keyExchangeAlgorithm, keyExchangeName, hostKeyAlgorithm, hostKeyName, serverToClientCompression != "none", clientToServerCompression != "none");
            session.sggmq(LogLevel.Debug, "Performing key exchange using {0} with {1}.", new object[]
                        {
                            keyExchangeName,
                            hostKeyName
                        });
            // With the swapped names this passes V_C, V_S, I_C, I_S, the order of RFC 4253 section 8
            // that jaeyh declares.
            keyExchange.jaeyh(hashAlgorithm, serverVersion, clientVersion, serverKexInit, clientKexInit);
            return cipher;
        }
        /// <summary>
        /// Called from nqecm once the method reports completion. Values A and B, sized by yxzjh, go
        /// to agbya, and C and D, sized by lcsnh, go to hgadn. E and F are derived only for
        /// directions whose cipher lacks ncxlh. The results are then mapped to outgoing and
        /// incoming by kind before NEWKEYS is sent.
        /// </summary>
        private void FinishKeyExchange()
        {
            NewKeysState state = new NewKeysState();
            state.Owner = this;
            byte[] sharedSecret = ByteArrayHelper.vrrbr(keyExchange.nosvu);
            exchangeHash = keyExchange.lsjdu;
            byte[] sessionId = session.pokvs;
            // Example: on the first exchange pokvs is null, so the session id equals this exchange
            // hash; on a rekey the stored id is used while exchangeHash is the new one.
            if (sessionId == null)
            {
                sessionId = exchangeHash;
            }
            SshKeyDerivation keys = new SshKeyDerivation(new SharedSecret(hashAlgorithm.Algorithm, sharedSecret), exchangeHash, sessionId);
            clientToServerCipher.agbya(keys.bsezc('A', clientToServerCipher.yxzjh));
            serverToClientCipher.agbya(keys.bsezc('B', serverToClientCipher.yxzjh));
            clientToServerCipher.hgadn(keys.bsezc('C', clientToServerCipher.lcsnh));
            serverToClientCipher.hgadn(keys.bsezc('D', serverToClientCipher.lcsnh));
            if (!clientToServerCipher.ncxlh)
            {
                clientToServerMac.suobd = keys.bsezc('E', clientToServerMac.neezg);
            }
            if (!serverToClientCipher.ncxlh)
            {
                serverToClientMac.suobd = keys.bsezc('F', serverToClientMac.neezg);
            }
            // When kind is riwkk this side sends with the serverToClient objects and receives with
            // the clientToServer ones; otherwise the reverse.
            if (kind == uhoth.riwkk)
            {
                state.OutgoingCompression = serverToClientCompression;
                state.IncomingCompression = clientToServerCompression;
                state.OutgoingCipher = serverToClientCipher;
                state.IncomingCipher = clientToServerCipher;
                state.OutgoingMac = serverToClientMac;
                state.IncomingMac = clientToServerMac;
            }
            else
            {
                state.OutgoingCompression = clientToServerCompression;
                state.IncomingCompression = serverToClientCompression;
                state.OutgoingCipher = clientToServerCipher;
                state.IncomingCipher = serverToClientCipher;
                state.OutgoingMac = clientToServerMac;
                state.IncomingMac = serverToClientMac;
            }
            NewKeysPacket newKeys = new NewKeysPacket();
            // Only the outgoing switch goes with the NEWKEYS send; the incoming switch waits for
            // the peer's NEWKEYS, since packets under the old keys can still arrive before it.
            session.mamst(newKeys, new Action(state.ApplyOutgoing));
            session.sggmq(LogLevel.Debug, "Cipher info: {0}", new object[]
                        {
                            cipher
                        });
            switchIncoming = new Action(state.ApplyIncoming);
            // From here nqecm accepts NEWKEYS and treats further key-exchange packets as
            // unexpected.
            newKeysSent = true;
        }
        /// <summary>
        /// NEWKEYS is accepted only after this side sent its own, and numbers 30 to 49 only before
        /// that. Every other case reaches the final throw, which is outside the try and so is not
        /// rewrapped.
        /// </summary>
        internal void nqecm(fpsfw packetType, SshBuffer packet)
        {
            try
            {
                if ((int)packetType == NewKeysMessage)
                {
                    if (newKeysSent)
                    {
                        // The packet is parsed but not kept; only then is the incoming transform
                        // switched.
                        new NewKeysPacket(packet);
                        switchIncoming();
                        switchIncoming = null;
                        return;
                    }
                }
                else if (!newKeysSent && (int)packetType >= FirstKeyExchangeMessage && (int)packetType <= LastKeyExchangeMessage)
                {
                    if (ignoreGuessedPacket)
                    {
                        ignoreGuessedPacket = false;
                        return;
                    }
                    // A false result means the method is done; any other result keeps the exchange
                    // waiting for more packets.
                    if (!keyExchange.nqawx(packetType, packet))
                    {
                        FinishKeyExchange();
                    }
                    return;
                }
            }
            catch (SshException ex)
            {
                throw new SshException(ex);
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.wdftt, "Key exchange failed.", ex);
            }
            throw new SshException(true, jwrva.yypzu, "Unexpected packet received.");
        }
        /// <summary>
        /// Captures the cipher, MAC and compression for each direction so the two switches can run
        /// at different times; Owner gives access to the session and the negotiated flags.
        /// </summary>
        private sealed class NewKeysState
        {
            public SshCipherAlgorithm OutgoingCipher;
            public SshKeyExchange Owner;
            public SshMac OutgoingMac;
            public string OutgoingCompression;
            public SshCipherAlgorithm IncomingCipher;
            public SshMac IncomingMac;
            public string IncomingCompression;
            public NewKeysState()
            {
            }
            internal void ApplyOutgoing()
            {
                // The level stays null for "none"; otherwise jasjj looks it up by name.
                System.Nullable<int> compressionLevel = null;
                if (OutgoingCompression != "none")
                {
                    compressionLevel = Owner.algorithmProvider.jasjj(OutgoingCompression);
                }
                PacketCodec transform = OutgoingCipher.fkyus(Owner.session.xfcdl, OutgoingMac, compressionLevel);
                if (Owner.strictKeyExchange)
                {
                    transform.vpdov();
                }
                transform.odznw();
                Owner.session.hhamd(transform);
                // Extension info goes out only from the riwkk side and only when negotiated, and
                // only after hhamd has received the new transform.
                if (Owner.extensionInfoEnabled && Owner.kind == uhoth.riwkk)
                {
                    string[] extensions = Owner.algorithmProvider.iobir();
                    hpodb extensionInfo = new hpodb();
                    extensionInfo.btmjn(extensions);
                    Owner.session.mamst(extensionInfo, null);
                }
            }
            internal void ApplyIncoming()
            {
                // Incoming compression is passed only as a flag, with no level.
                PacketCodec transform = IncomingCipher.irkei(Owner.session.ryesz, IncomingMac, IncomingCompression != "none");
                if (Owner.strictKeyExchange)
                {
                    transform.vpdov();
                }
                transform.odznw();
                Owner.session.esrhz(transform);
            }
        }
    }
}
