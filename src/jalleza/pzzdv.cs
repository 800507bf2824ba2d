/*
 * Validates a TLS 1.3 ServerHello on the client side. It either moves the handshake on or, when
 * the message has fdczg set, answers a HelloRetryRequest with a rebuilt ClientHello. snmqb chains
 * checks through rgntq.nijzc and rgntq.tvmil: version, ALPN absence, legacy session echo,
 * compression and cipher suite, then key share and PSK ticket selection, then it stores the key
 * schedule, derives the early and handshake secrets and records the negotiated cipher. yfouk
 * rejects a second retry, checks the retry's selected group against the first ClientHello, makes a
 * new key pair and re-offers only hash-compatible tickets. Inherited state links the calls: bnweq
 * holds a processed retry, cygyy the ticket list indexed by PSK identity, fgzht the key schedule
 * and kjnwt the latest secret.
 */
using System.Collections.Generic;
using System.Linq;

namespace jalleza
{
    class pzzdv : ksfhz
    {
        private const string SupportedVersionsInvalidCount = "SupportedVersions extension - invalid number of extensions (expected 1).";
        private const string SupportedVersionsInvalidSelectedVersion = "SupportedVersions extension - SupportedVersions does not have valid SelectedVersion property.";
        private const string SupportedVersionsExpectedTls13 = "SupportedVersions extension - expected TLS 1.3 version.";
        private const string HelloRetryAlreadyProcessed = "HelloRetryRequest message - received HelloRetryRequestMessage, but one was already processed.";
        private const string UnexpectedKeyShareEntry = "KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.";
        private const string KeyShareInvalidCount = "KeyShare extension - invalid number of extensions (expected 1).";
        private const string KeyShareGroupMismatch = "KeyShare extension - KeyShareHelloRetryRequest.SelectedGroup != KeyShareServerHello.ServerShare.Group.";
        private const string UnexpectedCompressionMethod = "ServerHello message - unexpected LegacyCompressionMethod value.";
        private const string UnexpectedCipherSuite = "ServerHello message - unexpected CipherSuite value. ClientHello does not allow cipher suite.";
        private const string OldTlsVersionFlag = "ServerHello message - found old TLS version flag in the Random value.";
        private const string UnexpectedLegacySessionIdEcho = "ServerHello message - unexpected LegacySessionIdEcho value. ClientHello has different LegacySessionId value.";
        private const string AlpnNotAllowed = "AppLayerProtocolNegotiation extension is not allowed in ServerHello message.";
        private const string PresharedKeyNotAllowed = "PresharedKey extension is not allowed in ServerHello message.";
        private const string SelectedIdentityOutOfRange = "PresharedKeyExtension.SelectedIdentity out of range.";
        private const string PskHashMismatch = "Server hash algorithm in cipher suite does not match PSK ticket hash algorithm.";
        private const string PskDheKeNotAllowed = "ClientHello does not allow PskDHeKe in the PskKeyExchangeModesExtension, but ServerHello contains KeyServerShare extension.";
        private const string PskKeNotAllowed = "ClientHello does not allow Psk(only)ke in the PskKeyExchangeModesExtension, but ServerHello does not contain KeyServerShare extension.";
        private const string InvalidServerKeyShare = "KeyShare extension - invalid server key share (public key).";

        /// <summary>
        /// Collaborators used along the chains: binder computation for re-offered PSKs, the
        /// connection info that receives the negotiated cipher, hash and key-schedule lookup by
        /// cipher suite, secret derivation, and key pair creation and public key validation.
        /// </summary>
        private readonly xildc binderEntryService;
        private readonly mcfqt tlsConnectionInfo;
        private readonly uoyvo hashServiceProvider;
        private readonly fovwg keyScheduleService;
        private readonly xplqq keyPairGenerator;

        /// <summary>
        /// Passes xhpwh.vrrgz to the base state together with the factory, serializer and previous
        /// state. Four of the collaborators are null-checked before they are stored.
        /// </summary>
        public pzzdv(hppih handshakeConnectionStateFactory, ksfhz previousState, tzkix handshakeSerializer, xplqq privatePublicKeyPairGenerator, uoyvo hashServiceProvider, fovwg keyScheduleService, xildc binderEntryService, mcfqt tlsConnectionInfo) : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, xhpwh.vrrgz)
        {
            if (privatePublicKeyPairGenerator == null) { throw new System.ArgumentNullException("privatePublicKeyPairGenerator"); }
            if (hashServiceProvider == null) { throw new System.ArgumentNullException("hashServiceProvider"); }
            if (binderEntryService == null) { throw new System.ArgumentNullException("binderEntryService"); }
            if (tlsConnectionInfo == null) { throw new System.ArgumentNullException("tlsConnectionInfo"); }
            keyPairGenerator = privatePublicKeyPairGenerator;
            this.hashServiceProvider = hashServiceProvider;
            this.keyScheduleService = keyScheduleService;
            this.binderEntryService = binderEntryService;
            this.tlsConnectionInfo = tlsConnectionInfo;
        }

        /// <summary>
        /// Each rgntq.nijzc step gets the anonymous object built by the step before it, and its
        /// selector carries forward only the values later steps read. For example, clientHello is
        /// dropped once groups, tickets and the schedule are done. On success, idbww.vbcng builds
        /// the next state from this one with xhpwh.hljkg and shbqa, and that state is wrapped in a
        /// vzbal.
        /// </summary>
        protected override skwur<vzbal> snmqb(gqjyg serverHello)
        {
            // A message with fdczg set takes the separate HelloRetryRequest path. None of the
            // checks below run for it.
            if (serverHello.fdczg)
            {
                return yfouk(serverHello);
            }

            var versionChecked = rgntq.nijzc(CheckServerHelloVersion(serverHello), version => CheckAlpnExtensionNotPresent(serverHello), (version, alpnChecked) => new { version });
            // The ClientHello this client sent is read from kvape. The following step loads tjbsx
            // as previousHello, which is carried but not read by later steps.
            var helloLoaded = rgntq.nijzc(versionChecked, s => rgntq.ezabi<pyipi>(kvape.iwipu()), (s, clientHello) => new { s.version, clientHello });
            var previousHelloLoaded = rgntq.nijzc(helloLoaded, s => rgntq.ezabi<pyipi>(tjbsx.iwipu()), (s, previousHello) => new { s.version, s.clientHello, previousHello });
            var suiteChecked = rgntq.nijzc(previousHelloLoaded, s => CheckCompressionAndCipherSuite(serverHello, s.clientHello), (s, cipherSuite) => new { s.version, s.clientHello, cipherSuite });
            var keyShareParsed = rgntq.nijzc(suiteChecked, s => ParseServerKeyShare(serverHello, s.clientHello), (s, keyShare) => new { s.version, s.clientHello, s.cipherSuite, keyShare });
            // This check and the next one only validate; their selectors return the state s
            // unchanged.
            var pskModeChecked = rgntq.nijzc(keyShareParsed, s => CheckServerRespectsClientPskExchangeMode(s.keyShare, s.clientHello), (s, modeChecked) => s);
            var pskHashChecked = rgntq.nijzc(pskModeChecked, s => CheckPskHashCompatibility(s.keyShare.SessionTicket, s.cipherSuite), (s, hashChecked) => s);
            // The groups the ClientHello listed in its sibxl extension are taken once here.
            // CheckServerKeyShare uses them to accept the server's chosen group.
            var groupsLoaded = rgntq.tvmil(pskHashChecked, s => new { s.version, s.clientHello, s.cipherSuite, s.keyShare, clientGroups = s.clientHello.rckuo(noxfr.sibxl).iwipu().vipvh<lvrfl>() });
            var serverShareChecked = rgntq.nijzc(groupsLoaded, s => CheckServerKeyShare(s.keyShare.ServerShare, s.clientGroups), (s, shareChecked) => s);
            // The tickets must be recorded and the key schedule stored before the early secret is
            // derived, because DeriveEarlySecret reads fgzht and DeriveHandshakeSecret reads it
            // again.
            var ticketsStored = rgntq.nijzc(serverShareChecked, s => StoreOfferedTickets(s.keyShare.SessionTicket), (s, ticketsChecked) => s);
            var scheduleCreated = rgntq.nijzc(ticketsStored, s => CreateKeySchedule(s.cipherSuite), (s, keySchedule) => new { s.version, s.cipherSuite, s.keyShare, keySchedule });
            var scheduleStored = rgntq.nijzc(scheduleCreated, s => StoreKeySchedule(s.keySchedule), (s, scheduleChecked) => s);
            // The key exchange data is read from the bqrsw.zobeo entry. It is passed to the
            // early-secret derivation only when no PSK ticket was selected.
            var keyExchangeLoaded = rgntq.tvmil(scheduleStored, s => new { s.version, s.cipherSuite, s.keyShare, keyExchangeData = quywv<asest>(bqrsw.zobeo).iwipu().ibsmg });
            var earlySecretDerived = rgntq.nijzc(keyExchangeLoaded, s => DeriveEarlySecret(s.keyShare, s.keyExchangeData), (s, earlySecret) => new { s.version, s.cipherSuite, s.keyShare, earlySecret });
            // xxarm runs on the ServerHello after the early secret exists and before the handshake
            // secret is derived from it. That keeps this step between the two derivations.
            var helloProcessed = rgntq.nijzc(earlySecretDerived, s => xxarm(serverHello), (s, message) => s);
            var handshakeSecretDerived = rgntq.nijzc(helloProcessed, s => DeriveHandshakeSecret(s.earlySecret, s.keyShare.ServerShare, s.cipherSuite), (s, handshakeSecret) => s);
            // When ServerShare holds no entry, as in a PSK-only answer, the parameterless lambda
            // supplies hbjdx.ratcm as the group for logging and for the cipher description.
            var groupSelected = rgntq.tvmil(handshakeSecretDerived, s => new { s.version, s.cipherSuite, s.keyShare, group = s.keyShare.ServerShare.mrduh<hbjdx>(share => share.qupeu.nmtti, () => hbjdx.ratcm) });
            var negotiationLogged = rgntq.tvmil(groupSelected, s => new { s.version, s.cipherSuite, s.group, logged = LogNegotiation(s.keyShare, s.version, s.group, s.cipherSuite) });
            return rgntq.nijzc(negotiationLogged, s => SetNegotiatedCipher(s.version, s.group, s.cipherSuite), (s, cipherSet) => new vzbal(idbww.vbcng(this, xhpwh.hljkg, shbqa)));
        }

        /// <summary>
        /// Answers a HelloRetryRequest. The version must pass and no earlier retry may be stored.
        /// Then the retry's single key share entry is validated against the first ClientHello, and
        /// a new ClientHello is built with a key share for the selected group, any cookie and
        /// re-offered tickets. The result keeps this same state, so the next ServerHello is handled
        /// here again.
        /// </summary>
        protected virtual skwur<vzbal> yfouk(gqjyg serverHello)
        {
            var firstRetryChecked = rgntq.nijzc(CheckServerHelloVersion(serverHello), version => CheckIsFirstHelloRetry(), (version, firstRetry) => firstRetry);
            var retryProcessed = rgntq.nijzc(firstRetryChecked, firstRetry => xxarm(serverHello), (firstRetry, message) => message);
            // The ClientHello loaded from kvape is the one the retry answers. Its compression,
            // session echo and cipher suite rules apply to the retry exactly as to a normal
            // ServerHello.
            var helloLoaded = rgntq.nijzc(retryProcessed, message => rgntq.ezabi<pyipi>(kvape.iwipu()), (message, hello) => hello);
            var suiteChecked = rgntq.nijzc(helloLoaded, hello => CheckCompressionAndCipherSuite(serverHello, hello), (hello, suite) => new { clientHello = hello, cipherSuite = suite });
            var retryShareParsed = rgntq.nijzc(suiteChecked, s => ParseHelloRetryKeyShare(serverHello), (s, retryShare) => new { s.clientHello, s.cipherSuite, retryKeyShare = retryShare });
            var keyShareLoaded = rgntq.tvmil(retryShareParsed, s => new { s.clientHello, s.cipherSuite, s.retryKeyShare, keyShareExtension = s.clientHello.rckuo(noxfr.wbism).iwipu() });
            var groupsLoaded = rgntq.tvmil(keyShareLoaded, s => new { s.clientHello, s.cipherSuite, s.retryKeyShare, s.keyShareExtension, supportedGroups = s.clientHello.rckuo(noxfr.sibxl).iwipu().vipvh<lvrfl>() });
            // Two rules on the selected group: it must appear in the client's sibxl group list,
            // and the client must not already have sent a key share for it. Otherwise the retry
            // would not change anything.
            var groupChecked = rgntq.nijzc(groupsLoaded, s => CheckHelloRetryKeyShare(s.retryKeyShare, s.supportedGroups), (s, retryGroupChecked) => s);
            var keyShareChecked = rgntq.nijzc(groupChecked, s => CheckHelloRetryKeyShareRespectsClientKeyShares(s.retryKeyShare, s.keyShareExtension), (s, retryShareChecked) => s);
            var cookieLoaded = rgntq.nijzc(keyShareChecked, s => GetCookie(serverHello), (s, cookie) => new { s.clientHello, s.cipherSuite, s.retryKeyShare, cookie });
            var extensionsBuilt = rgntq.tvmil(cookieLoaded, s => new { s.clientHello, s.cipherSuite, extensions = BuildHelloRetryExtensions(s.clientHello, s.cookie, s.retryKeyShare) });
            // The hash algorithm tied to the negotiated cipher suite is used twice: to hash the
            // first ClientHello and to filter which PSK tickets may be offered again.
            var hashAlgorithmSelected = rgntq.tvmil(extensionsBuilt, s => new { s.clientHello, s.cipherSuite, s.extensions, hashAlgorithmId = hashServiceProvider.yihhx(s.cipherSuite) });
            var helloHashed = rgntq.nijzc(hashAlgorithmSelected, s => HashClientHello(s.clientHello, s.hashAlgorithmId), (s, hashedHello) => new { s.cipherSuite, s.extensions, hashedHello });
            var helloUpdated = rgntq.nijzc(helloHashed, s => AddPskToClientHello(s.hashedHello, serverHello, s.cipherSuite, s.extensions), (s, newClientHello) => newClientHello);
            // The rebuilt ClientHello goes through zuzio and xxarm before it is returned inside
            // the vzbal with this state.
            var helloStored = rgntq.nijzc(helloUpdated, newClientHello => zuzio(newClientHello), (newClientHello, storedMessage) => new { newClientHello, storedMessage });
            return rgntq.nijzc(helloStored, s => xxarm(s.storedMessage), (s, processed) => new vzbal(this, (ilkok<scqns>)(scqns)s.newClientHello));
        }

        /// <summary>
        /// Applies only when a ticket was selected. The first rule rejects a server key share when
        /// the client's PSK modes satisfy vjdoj but not qesnf. The second rejects a missing key
        /// share when they satisfy qesnf but not vjdoj. If the modes satisfy both or neither, the
        /// key share is accepted either way.
        /// </summary>
        private static skwur<vzkem> CheckServerRespectsClientPskExchangeMode(ServerKeyShareResult keyShare, pyipi clientHello)
        {
            // Without a selected ticket there is no PSK mode to honour, so the check passes at
            // once.
            if (keyShare.SessionTicket.wvusl)
            {
                return (skwur<vzkem>)vzkem.aaxnw;
            }

            var pskKeyExchangeModes = clientHello.rckuo(noxfr.wswir).iwipu().vipvh<xfksx>();
            var serverShare = keyShare.ServerShare;
            if (pskKeyExchangeModes.vjdoj() && !pskKeyExchangeModes.qesnf() && serverShare.hzeyb)
            {
                return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerRespectsClientPskExchangeMode - ClientHello does not allow PskDHeKe in the PskKeyExchangeModesExtension, but ServerHello contains KeyServerShare extension.");
            }
            if (!pskKeyExchangeModes.vjdoj() && pskKeyExchangeModes.qesnf() && serverShare.wvusl)
            {
                return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerRespectsClientPskExchangeMode - ClientHello does not allow Psk(only)ke in the PskKeyExchangeModesExtension, but ServerHello does not contain KeyServerShare extension.");
            }

            return (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// Logs the version, group and cipher suite at Info. When a ticket was selected, it also
        /// logs the PSK mode: iufdx.pambd if the server sent a key share, else iufdx.hbiwx. Returns
        /// vzkem.aaxnw so it can sit inside a tvmil projection.
        /// </summary>
        private vzkem LogNegotiation(ServerKeyShareResult keyShare, qirzk helloProtocolVersion, hbjdx keyShareGroupName, Rebex.Net.Tls13.StandardCipherSuite cipherSuite)
        {
            zjooi.qfxwy(erbbf, Rebex.LogLevel.Info, "TLS", "Negotiating {0}, {1}, {2}.", new object[] { sfwow.ulcqe(helloProtocolVersion), sfwow.ncmzl((hbjdx?)keyShareGroupName), sfwow.jqapz(cipherSuite) });
            if (keyShare.SessionTicket.hzeyb)
            {
                var pskMode = keyShare.ServerShare.hzeyb ? iufdx.pambd : iufdx.hbiwx;
                zjooi.fpoxs(erbbf, Rebex.LogLevel.Info, "TLS", "Trying to resume session using PSK ticket in {0} mode.", sfwow.wyupa(pskMode));
                // The ticket's creation and validity times, plus its iwnom.rzzpo data, are
                // formatted only when ivprj reports Verbose as enabled.
                if (zjooi.ivprj(erbbf, Rebex.LogLevel.Verbose))
                {
                    var ticketInfo = keyShare.SessionTicket.iwipu().wipix;
                    zjooi.anore(erbbf, Rebex.LogLevel.Verbose, "TLS", apdrl.esukn("PSK session ticket (created: {0:yyyy-MM-dd HH:mm:ss}, valid to: {1:yyyy-MM-dd HH:mm:ss}).", (object)ticketInfo.hqgyw, (object)ticketInfo.vcbaj), ticketInfo.iwnom.rzzpo);
                }
            }
            return vzkem.aaxnw;
        }

        /// <summary>
        /// Returns the selected version only if every check passes. The Random value must not carry
        /// the old-version flag tested by fanip, the gvlom extension must be present and must
        /// report sxokw, and its aidfh must equal qirzk.jzkaq.
        /// </summary>
        private static skwur<qirzk> CheckServerHelloVersion(gqjyg serverHello)
        {
            if (serverHello.fanip())
            {
                return (skwur<qirzk>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerHelloVersion - ServerHello message - found old TLS version flag in the Random value.");
            }

            var extensions = serverHello.rckuo(noxfr.gvlom);
            if (extensions.wvusl)
            {
                return (skwur<qirzk>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerHelloVersion - SupportedVersions extension - invalid number of extensions (expected 1).");
            }

            var ext = extensions.iwipu().vipvh<rpsrr>();
            if (!ext.sxokw)
            {
                return (skwur<qirzk>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerHelloVersion - SupportedVersions extension - SupportedVersions does not have valid SelectedVersion property.");
            }

            if (ext.aidfh != qirzk.jzkaq)
            {
                return (skwur<qirzk>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerHelloVersion - SupportedVersions extension - expected TLS 1.3 version.");
            }

            return (skwur<qirzk>)ext.aidfh;
        }

        /// <summary>
        /// The hash object from yrrzm is disposed when the using block ends, after zlltl has
        /// produced the hashed ClientHello.
        /// </summary>
        private skwur<pyipi> HashClientHello(pyipi clientHello, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithmId)
        {
            using (var hashAlg = hashServiceProvider.yrrzm(hashAlgorithmId))
            {
                return (skwur<pyipi>)clientHello.zlltl(hashAlg);
            }
        }

        /// <summary>
        /// The checks run in a fixed order: session echo first, then compression method, then
        /// cipher suite. The result is the cipher suite from the last check.
        /// </summary>
        private static skwur<Rebex.Net.Tls13.StandardCipherSuite> CheckCompressionAndCipherSuite(gqjyg serverHello, pyipi clientHello)
        {
            var compressionChecked = rgntq.nijzc(CheckLegacySession(serverHello, clientHello), sessionChecked => CheckCompressionMethod(serverHello), (sessionChecked, methodChecked) => methodChecked);
            return rgntq.nijzc(compressionChecked, methodChecked => CheckCipherSuite(serverHello, clientHello), (methodChecked, cipherSuite) => cipherSuite);
        }

        /// <summary>
        /// Fails through zmviz.kdgzv, not tgdpt, when bnweq already holds a retry. That limits a
        /// handshake to a single HelloRetryRequest.
        /// </summary>
        private skwur<vzkem> CheckIsFirstHelloRetry()
        {
            if (!bnweq.hzeyb)
            {
                return rgntq.ezabi<vzkem>(vzkem.aaxnw);
            }

            return (skwur<vzkem>)zmviz.kdgzv("ClientWaitForServerHelloState/checkIsFirstHelloRetry - HelloRetryRequest message - received HelloRetryRequestMessage, but one was already processed.");
        }

        /// <summary>
        /// Creates a key pair for the retry's selected group and hands it to the zobeo key exchange
        /// entry through esyag, so the later handshake-secret step can find it by group. The
        /// extension list starts with the cookie, if the retry sent one, and a key share holding
        /// only the new public key. The client's other extensions follow, except wbism, pchll and
        /// ivpim, which the new key share and AddPskToClientHello replace.
        /// </summary>
        private juoml BuildHelloRetryExtensions(pyipi clientHello, fgfsd<dbudv> cookie, oupvj retryKeyShare)
        {
            var helloRetrySelectedGroup = retryKeyShare.vjpdo;
            var keyExchange = quywv<asest>(bqrsw.zobeo).iwipu();
            var keyPair = keyPairGenerator.hovux(helloRetrySelectedGroup);
            keyExchange.esyag(keyPair);
            var extensions = juoml.vidrx();

            if (cookie.hzeyb)
            {
                extensions.tmips(cookie.iwipu());
            }

            var sharedKeyExtension = new gdcqp((ilkok<llidg>)new llidg(retryKeyShare.vjpdo, keyPair.fncur), bqrsw.cvydg);
            extensions.tmips(sharedKeyExtension);

            foreach (var e in clientHello.gtlil)
            {
                if (e.qramj != noxfr.wbism && e.qramj != noxfr.pchll && e.qramj != noxfr.ivpim)
                {
                    extensions.tmips(e);
                }
            }

            return extensions;
        }

        private static skwur<fgfsd<dbudv>> GetCookie(gqjyg serverHello)
        {
            var cookie = serverHello.rckuo(noxfr.mvpfu);
            // A cookie found under mvpfu is wrapped by nlaop.qndnk. Otherwise nlaop.dwdzr gives
            // the empty variant, so BuildHelloRetryExtensions adds nothing for it.
            return (skwur<fgfsd<dbudv>>)(cookie.hzeyb ? nlaop.qndnk<dbudv>(cookie.iwipu().vipvh<dbudv>()) : nlaop.dwdzr<dbudv>());
        }

        /// <summary>
        /// Walks every key share entry the client already sent. The check fails if any entry's
        /// group equals the retry's selected group. For example, a client that sent a share for
        /// group G gets an error when the retry selects G.
        /// </summary>
        private static skwur<vzkem> CheckHelloRetryKeyShareRespectsClientKeyShares(oupvj keyShareEntry, xznkx extensionData)
        {
            var keyShare = extensionData.vipvh<gdcqp>();
            var helloRetrySelectedGroup = keyShareEntry.vjpdo;
            using (var entries = keyShare.sanmx.eihgm())
            {
                while (entries.MoveNext())
                {
                    var e = entries.Current;
                    if (EqualityComparer<hbjdx>.Default.Equals(e.nmtti, helloRetrySelectedGroup))
                    {
                        return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkHelloRetryKeyShareRespectsClientKeyShares - KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.");
                    }
                }
            }
            return (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// Requires the wbism extension. The retry's key share is read as a single oupvj entry
        /// whose vjpdo is the selected group.
        /// </summary>
        private static skwur<oupvj> ParseHelloRetryKeyShare(gqjyg helloRetryRequest)
        {
            var keyShareExtensions = helloRetryRequest.rckuo(noxfr.wbism);
            if (keyShareExtensions.wvusl)
            {
                return (skwur<oupvj>)zmviz.tgdpt("ClientWaitForServerHelloState/parseHelloRetryKeyShare - KeyShare extension - invalid number of extensions (expected 1).");
            }

            return (skwur<oupvj>)keyShareExtensions.iwipu().vipvh<oupvj>();
        }

        /// <summary>
        /// The selected group must be one of the groups listed in the client's mwtpa. A retry
        /// naming a group the client never offered is rejected.
        /// </summary>
        private static skwur<vzkem> CheckHelloRetryKeyShare(oupvj keyShareEntry, lvrfl helloRetryKeyShare)
        {
            if (!helloRetryKeyShare.mwtpa.ticsg(e => { return object.Equals(e, keyShareEntry.vjpdo); }))
            {
                return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkHelloRetryKeyShare - KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.");
            }

            return (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// The key schedule is chosen by cipher suite through ydgnl and is not stored here.
        /// StoreKeySchedule does that in the next chain step.
        /// </summary>
        private skwur<wdfra> CreateKeySchedule(Rebex.Net.Tls13.StandardCipherSuite cipherSuite)
        {
            return rgntq.ezabi<wdfra>(hashServiceProvider.ydgnl(cipherSuite));
        }

        private skwur<vzkem> StoreKeySchedule(wdfra keySchedule)
        {
            this.fgzht = nlaop.qndnk(keySchedule);
            return (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// Compares the server's key share group with the client's offered groups and with any
        /// earlier retry. If a retry is stored in bnweq, the server must send a key share, and its
        /// group must equal the group the retry selected. For example, after a retry that selected
        /// G, a ServerHello share for H fails, and so does a ServerHello with no share.
        /// </summary>
        private skwur<vzkem> CheckServerKeyShare(fgfsd<apanv> serverShare, lvrfl clientKeyShare)
        {
            if (serverShare.hzeyb)
            {
                var serverGroup = serverShare.iwipu().qupeu.nmtti;

                if (!clientKeyShare.mwtpa.ticsg(group => { return EqualityComparer<hbjdx>.Default.Equals(group, serverGroup); }))
                {
                    return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerKeyShare - KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.");
                }

                // With no earlier retry, being listed among the client's groups is enough.
                if (this.bnweq.wvusl)
                {
                    return (skwur<vzkem>)vzkem.aaxnw;
                }

                return rgntq.kaizd<oupvj, vzkem>(ParseHelloRetryKeyShare(this.bnweq.iwipu()), retryKeyShare =>
                {
                    if (serverGroup != retryKeyShare.vjpdo)
                    {
                        return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerKeyShare - KeyShare extension - KeyShareHelloRetryRequest.SelectedGroup != KeyShareServerHello.ServerShare.Group.");
                    }
                    return (skwur<vzkem>)vzkem.aaxnw;
                });
            }

            // No server key share is acceptable only when no retry was processed. This is the
            // PSK-only case, whose mode rules were already checked.
            return this.bnweq.hzeyb ? (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkServerKeyShare - KeyShare extension - KeyShareHelloRetryRequest.SelectedGroup != KeyShareServerHello.ServerShare.Group.") : (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// When the server sent a key share, the key pair for its group is taken from the zobeo key
        /// exchange and combined with the server's public key cnupz into a jtnaw. Otherwise no
        /// shared secret and no group are passed. The derived secret replaces the early secret in
        /// kjnwt.
        /// </summary>
        private skwur<jzczg> DeriveHandshakeSecret(jzczg earlySecret, fgfsd<apanv> serverShare, Rebex.Net.Tls13.StandardCipherSuite cipherSuite)
        {
            var keyExchange = quywv<asest>(bqrsw.zobeo).iwipu();

            try
            {
                System.Nullable<hbjdx> group = null;
                fgfsd<jtnaw> sharedSecret = fgfsd<jtnaw>.qpudl;
                if (serverShare.hzeyb)
                {
                    var share = serverShare.iwipu();
                    group = share.qupeu.nmtti;
                    var keyPair = keyExchange.qyvub(group.Value);
                    sharedSecret = (fgfsd<jtnaw>)new jtnaw(keyPair.ddbnc, keyPair.jbaoa, share.qupeu.cnupz);
                }

                var secret = keyScheduleService.ltqrx(earlySecret, this.fgzht.iwipu(), sharedSecret, group, cipherSuite);
                this.kjnwt = (fgfsd<jzczg>)secret;
                return (skwur<jzczg>)secret;
            }
            finally
            {
                // geltj runs on the key exchange whether the derivation returns or throws.
                keyExchange.geltj();
            }
        }

        /// <summary>
        /// With a selected ticket, the early secret comes directly from the ticket's zuuko.
        /// Otherwise vjmxa derives it from gepoz, a vksfv sized by the schedule's nvmok and the key
        /// exchange data's rpavw. Either way the result is stored in kjnwt before being returned.
        /// </summary>
        private skwur<jzczg> DeriveEarlySecret(ServerKeyShareResult keyShare, gwnlf keyExchangeData)
        {
            var keySchedule = fgzht.iwipu();
            jzczg earlySecret;

            if (keyShare.SessionTicket.hzeyb)
            {
                earlySecret = keyShare.SessionTicket.iwipu().zuuko;
            }
            else
            {
                var dummySecret = new vksfv(jcpbm.cgrik(keySchedule.nvmok));
                earlySecret = keyScheduleService.vjmxa(gepoz, dummySecret, keySchedule, keyExchangeData.rpavw());
            }

            this.kjnwt = (fgfsd<jzczg>)earlySecret;
            return (skwur<jzczg>)this.kjnwt.iwipu();
        }

        /// <summary>
        /// Returns the server's validated key share and the chosen ticket, each of which may be
        /// absent. A PresharedKey extension is refused outright when the ClientHello's nxrzg is
        /// false.
        /// </summary>
        private skwur<ServerKeyShareResult> ParseServerKeyShare(gqjyg serverHello, pyipi clientHello)
        {
            var keyShareExtensions = serverHello.rckuo(noxfr.wbism);
            var psk = serverHello.rckuo(noxfr.ivpim);
            var hasPsk = psk.hzeyb;
            if (!clientHello.nxrzg && hasPsk)
            {
                return (skwur<ServerKeyShareResult>)zmviz.vcyfj("ClientWaitForServerHelloState/parseServerKeyShare - PresharedKey extension is not allowed in ServerHello message.");
            }

            var sessionTicketData = fgfsd<xbkqe>.qpudl;
            if (hasPsk)
            {
                // The selected identity indexes the tickets in cygyy. With two tickets, identity 1
                // picks the second one and identity 2 is rejected because 2 >= 2.
                var selectedIdentity = psk.iwipu().vipvh<hjtro>().nwxft;
                if (selectedIdentity >= this.cygyy.atomk)
                {
                    return (skwur<ServerKeyShareResult>)zmviz.tgdpt("ClientWaitForServerHelloState/parseServerKeyShare - PresharedKeyExtension.SelectedIdentity out of range.");
                }

                var clientHelloPskTicketData = this.cygyy[selectedIdentity];
                // rfwrk is called on the chosen ticket's wipix before the ticket is kept as the
                // session ticket.
                clientHelloPskTicketData.wipix.rfwrk();
                sessionTicketData = (fgfsd<xbkqe>)clientHelloPskTicketData;
            }

            var serverPublicKeyData = fgfsd<apanv>.qpudl;
            // Without a PSK, a key share is mandatory. With a PSK it is only parsed if present, so
            // a PSK-only ServerHello leaves ServerShare empty.
            if (!hasPsk || keyShareExtensions.hzeyb)
            {
                if (keyShareExtensions.wvusl)
                {
                    return (skwur<ServerKeyShareResult>)zmviz.tgdpt("ClientWaitForServerHelloState/parseServerKeyShare - KeyShare extension - invalid number of extensions (expected 1).");
                }

                var keyShareEntry = keyShareExtensions.iwipu().vipvh<apanv>();
                // The server's public key is checked by mrsel against its group before it is
                // accepted. Later secret derivation uses only keys that passed this check.
                if (!this.keyPairGenerator.mrsel(keyShareEntry.qupeu.nmtti, keyShareEntry.qupeu.cnupz))
                {
                    return (skwur<ServerKeyShareResult>)zmviz.tgdpt("ClientWaitForServerHelloState/parseServerKeyShare - KeyShare extension - invalid server key share (public key).");
                }

                serverPublicKeyData = (fgfsd<apanv>)keyShareEntry;
            }

            return new skwur<ServerKeyShareResult>(new ServerKeyShareResult
            {
                ServerShare = serverPublicKeyData,
                SessionTicket = sessionTicketData,
            });
        }

        private static skwur<vzkem> CheckCompressionMethod(gqjyg serverHello)
        {
            // Only the value 0x00 is accepted for the legacy compression method.
            if (serverHello.abwyf != 0x00)
            {
                return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkCompressionMethod - ServerHello message - unexpected LegacyCompressionMethod value.");
            }
            return (skwur<vzkem>)vzkem.aaxnw;
        }

        private static skwur<Rebex.Net.Tls13.StandardCipherSuite> CheckCipherSuite(gqjyg serverHello, pyipi clientHello)
        {
            // The server's pxdxd must appear in the ClientHello's drbvq list. If it does, it is
            // cast to the cipher suite enum and returned.
            return clientHello.drbvq.xnnea(serverHello.pxdxd) ? (skwur<Rebex.Net.Tls13.StandardCipherSuite>)(Rebex.Net.Tls13.StandardCipherSuite)serverHello.pxdxd : (skwur<Rebex.Net.Tls13.StandardCipherSuite>)zmviz.tgdpt("ClientWaitForServerHelloState/checkCipherSuitesServerHello message - unexpected CipherSuite value. ClientHello does not allow cipher suite.");
        }

        private static skwur<vzkem> CheckAlpnExtensionNotPresent(gqjyg serverHello)
        {
            // Fails if the ServerHello carries a cvydg extension at all; its contents are not
            // inspected.
            return serverHello.lsfch(noxfr.cvydg) ? (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkAlpnExtensionNotPresent - AppLayerProtocolNegotiation extension is not allowed in ServerHello message.") : (skwur<vzkem>)vzkem.aaxnw;
        }

        private static skwur<vzkem> CheckLegacySession(gqjyg serverHello, pyipi clientHello)
        {
            // The echoed session id must have the same enwcm as the client's, and the first enwcm
            // bytes must match. Two empty ids have length 0 on both sides and compare zero bytes,
            // so they pass.
            return serverHello.pqrfj.enwcm == clientHello.xhxzp.enwcm && ByteArrayHelper.tgxqp(serverHello.pqrfj.rbpmn(), 0, clientHello.xhxzp.rbpmn(), 0, clientHello.xhxzp.enwcm) ? (skwur<vzkem>)vzkem.aaxnw : (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkLegacySession - ServerHello message - unexpected LegacySessionIdEcho value. ClientHello has different LegacySessionId value.");
        }

        /// <summary>
        /// With a ticket selected, the ticket's ztcbi must equal the hash algorithm yihhx derives
        /// from the negotiated cipher suite. Without a ticket the check passes.
        /// </summary>
        private skwur<vzkem> CheckPskHashCompatibility(fgfsd<xbkqe> sessionTicket, Rebex.Net.Tls13.StandardCipherSuite cipherSuite)
        {
            if (sessionTicket.wvusl)
            {
                return (skwur<vzkem>)vzkem.aaxnw;
            }

            var sessionTicketData = sessionTicket.iwipu();
            var hashAlgorithm = hashServiceProvider.yihhx(cipherSuite);
            if (sessionTicketData.ztcbi == hashAlgorithm)
            {
                return rgntq.ezabi<vzkem>(vzkem.aaxnw);
            }
            return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForServerHelloState/checkPskHashCompatibilityResult - Server hash algorithm in cipher suite does not match PSK ticket hash algorithm.");
        }

        /// <summary>
        /// Removes every ticket from cygyy and puts back only those whose ztcbi matches the suite's
        /// hash algorithm. Either way, the new ClientHello lists just the negotiated suite. Without
        /// matching tickets, it is built without a PSK extension. With them, the PSK extension is
        /// added, binder data comes from ctgiy.dbzab, and owszh.kjstt gets the transcript built by
        /// byorp.vnmow from the yfsbo bytes of the hashed first ClientHello and of the retry
        /// request.
        /// </summary>
        private skwur<pyipi> AddPskToClientHello(pyipi clientHello, gqjyg helloRetryRequest, Rebex.Net.Tls13.StandardCipherSuite cipherSuite, juoml extensions)
        {
            var hashAlgorithm = hashServiceProvider.yihhx(cipherSuite);
            var respectingTickets = cygyy.Where(data => data.ztcbi == hashAlgorithm).ToArray();
            cygyy.hjefs();
            if (!respectingTickets.Any())
            {
                return (skwur<pyipi>)new pyipi(clientHello.wtenz, clientHello.sbdrl, clientHello.xhxzp, (holxl<ushort>)new ushort[] { (ushort)cipherSuite }, clientHello.fkmec, (vaoeg)extensions);
            }

            cygyy.hczlt(respectingTickets);
            var pskExtension = owszh.qedjp((ilkok<rhysd>)respectingTickets.Select(data => data.wipix).ToArray());
            extensions.Add(pskExtension.qramj, pskExtension);

            var updatedClientHello = new pyipi(clientHello.wtenz, clientHello.sbdrl, clientHello.xhxzp, (holxl<ushort>)new ushort[] { (ushort)cipherSuite }, clientHello.fkmec, (vaoeg)extensions, (fgfsd<hjtro>)pskExtension);
            var binderData = ctgiy.dbzab(updatedClientHello);
            updatedClientHello.cnckq = binderData;
            var transcript = byorp.vnmow<byte>(clientHello.yfsbo, helloRetryRequest.yfsbo);
            return owszh.kjstt(updatedClientHello, (ilkok<xbkqe>)respectingTickets, pskExtension.szhlf.anxun, transcript, binderEntryService);
        }

        /// <summary>
        /// iaqzm receives the selected ticket mapped to its wipix by xbomz.kgfwv; no selected
        /// ticket is passed through as well.
        /// </summary>
        private skwur<vzkem> StoreOfferedTickets(fgfsd<xbkqe> sessionTicket)
        {
            this.iaqzm = xbomz.kgfwv<xbkqe, rhysd>(sessionTicket, ticket => ticket.wipix);
            return (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// The version, group and suite are combined by sfwow.oomsc into one cipher value that is
        /// stored on the shared connection info as ripfa.
        /// </summary>
        private skwur<vzkem> SetNegotiatedCipher(qirzk version, hbjdx group, Rebex.Net.Tls13.StandardCipherSuite cipherSuite)
        {
            Rebex.Net.TlsCipher cipher = sfwow.oomsc(version, group, cipherSuite);
            this.tlsConnectionInfo.ripfa = (fgfsd<Rebex.Net.TlsCipher>)cipher;
            return (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// Carries the two results of ParseServerKeyShare along the chain: the server's key share
        /// entry and the ticket picked by the server's selected identity. Either one may be empty.
        /// </summary>
        private class ServerKeyShareResult
        {
            fgfsd<apanv> serverShare;
            public fgfsd<apanv> ServerShare { get { return serverShare; } set { serverShare = value; } }
            fgfsd<xbkqe> sessionTicket;
            public fgfsd<xbkqe> SessionTicket { get { return sessionTicket; } set { sessionTicket = value; } }
        }
    }
}
