/*
 * Handles a TLS client's receipt of the server's EncryptedExtensions message. The message is
 * paired with the stored client hello and server hello, then passed through a general extension
 * check, an early-data check and an ALPN check, and finally turned into the next handshake state.
 * Each step wraps its result together with everything gathered so far, so later steps read the
 * hellos captured at the start. The negotiated application protocol is written to the shared
 * connection info. Whether the server hello carries a pre-shared key decides which state comes
 * next.
 */
namespace jalleza {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    internal class ClientWaitForEncryptedExtensionsState : ksfhz {
        /// <summary>
        /// Shared connection info; it receives the server-selected ALPN protocol once that protocol
        /// passes the check against the client's offer.
        /// </summary>
        private readonly mcfqt connectionInfo;

        private const string SelectedIdentityNotZeroMessage = "ServerHello PresharedKeyExtension.SelectedIdentity is not 0, but server sends early_data extension.";

        private const string MissingPresharedKeyMessage = "Server sends EarlyDataIndication extension, but ServerHello does not contain PresharedKeyExtension.";

        private const string UnadvertisedProtocolMessage = "Server selected application protocol not advertised by the client in the ALPN extension.";

        /// <summary>
        /// Passes this state's kind, xhpwh.hljkg, to the base class; note that the base takes the
        /// serializer before the previous state.
        /// </summary>
        public ClientWaitForEncryptedExtensionsState(hppih handshakeConnectionStateFactory, ksfhz previousState, tzkix handshakeSerializer, mcfqt tlsConnectionInfo) : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, xhpwh.hljkg) {
            if (tlsConnectionInfo == null) {
                throw new ArgumentNullException("tlsConnectionInfo");
            }
            this.connectionInfo = tlsConnectionInfo;
        }

        /// <summary>
        /// Builds the transition result step by step; every later lambda reaches back into the
        /// nested tuples, for example item.wqiyw.fenqc for the client hello.
        /// </summary>
        protected override skwur<vzbal> ujjup(drkai encryptedExtensions) {
            // Attaches the client hello (kvape) and then the server hello (tnksm) to the result of
            // xxarm, so later checks need not fetch them again.
            skwur<djjey<ikldq<scqns, pyipi>, gqjyg>> withHellos = rgntq.tvmil<ikldq<scqns, pyipi>, djjey<ikldq<scqns, pyipi>, gqjyg>>(
                rgntq.tvmil<scqns, ikldq<scqns, pyipi>>(
                    this.xxarm(encryptedExtensions),
                    state => new ikldq<scqns, pyipi>(state, this.kvape.iwipu())),
                withClientHello => new djjey<ikldq<scqns, pyipi>, gqjyg>(withClientHello, this.tnksm.iwipu()));

            skwur<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>> afterExtensions = rgntq.nijzc<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem, jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>>(
                withHellos,
                item => this.twwnb(item.wqiyw.fenqc, encryptedExtensions),
                (item, result) => new jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>(item, result));

            // The early-data check only needs the server hello, found as the second element of the
            // inner pair.
            skwur<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>> afterEarlyData = rgntq.nijzc<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem, chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>>(
                afterExtensions,
                item => ClientWaitForEncryptedExtensionsState.CheckPskEarlyData(encryptedExtensions, item.qxgpl.wwkiy),
                (item, result) => new chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>(item, result));

            // Runs the ALPN check against the client hello, then builds the next state from the
            // server hello.
            skwur<mnsst<khcph<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem>, eikrv>> withNextState = rgntq.tvmil<khcph<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem>, mnsst<khcph<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem>, eikrv>>(
                rgntq.nijzc<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem, khcph<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem>>(
                    afterEarlyData,
                    item => this.GetSelectedApplicationProtocol(encryptedExtensions, item.fvvgv.qxgpl.wqiyw.fenqc),
                    (item, result) => new khcph<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem>(item, result)),
                item => new mnsst<khcph<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem>, eikrv>(item, this.CreateNextState(item.drfyx.fvvgv.qxgpl.wwkiy)));

            // Only the next state (xodha) is kept in the returned transition.
            return rgntq.tvmil<mnsst<khcph<chhth<jnkjr<djjey<ikldq<scqns, pyipi>, gqjyg>, vzkem>, vzkem>, vzkem>, eikrv>, vzbal>(
                withNextState,
                item => new vzbal(item.xodha));
        }

        /// <summary>
        /// A missing ALPN extension in EncryptedExtensions counts as success and leaves
        /// connectionInfo unchanged.
        /// </summary>
        private skwur<vzkem> GetSelectedApplicationProtocol(drkai encryptedExtensions, pyipi clientHello) {
            if (!encryptedExtensions.lsfch(noxfr.cvydg)) {
                return (skwur<vzkem>)vzkem.aaxnw;
            }
            fgfsd<xznkx> alpnExtension = encryptedExtensions.rckuo(noxfr.cvydg);
            // The server's extension names exactly one protocol (leplm); the client's extension
            // holds the offered list (enrwt).
            string selectedProtocol = alpnExtension.iwipu().vipvh<xexfo>().leplm;
            alpnExtension = clientHello.rckuo(noxfr.cvydg);
            // Contains uses default string equality, so the match is exact and case-sensitive. For
            // example, with an offer of ["h2", "http/1.1"], a server choice of "h2" passes, while
            // "H2" or "spdy/3" fails.
            if (!((IEnumerable<string>)alpnExtension.iwipu().vipvh<xexfo>().enrwt).Contains(selectedProtocol)) {
                return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForEncryptedExtensionsState/getSelectedApplicationProtocol - Server selected application protocol not advertised by the client in the ALPN extension.");
            }
            this.connectionInfo.yphue = selectedProtocol;
            return (skwur<vzkem>)vzkem.aaxnw;
        }

        /// <summary>
        /// Early data in EncryptedExtensions is accepted only if the server hello selected a
        /// pre-shared key, and that key must be at identity index 0.
        /// </summary>
        private static skwur<vzkem> CheckPskEarlyData(drkai encryptedExtensions, gqjyg serverHello) {
            if (!encryptedExtensions.lsfch(noxfr.pchll)) {
                return (skwur<vzkem>)vzkem.aaxnw;
            }
            if (!serverHello.osags) {
                return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForEncryptedExtensionsState/checkPskEarlyData - Server sends EarlyDataIndication extension, but ServerHello does not contain PresharedKeyExtension.");
            }
            // For example, a selected identity of 1 together with early_data gives an error even
            // though a PSK was negotiated.
            if (serverHello.rckuo(noxfr.ivpim).iwipu().vipvh<hjtro>().nwxft != 0) {
                return (skwur<vzkem>)zmviz.tgdpt("ClientWaitForEncryptedExtensionsState/checkPskEarlyData - ServerHello PresharedKeyExtension.SelectedIdentity is not 0, but server sends early_data extension.");
            }
            return (skwur<vzkem>)vzkem.aaxnw;
        }

        private eikrv CreateNextState(gqjyg serverHello) {
            // The following state is chosen by PSK use: kind 4 when the server hello carries a
            // pre-shared key, otherwise kind 5.
            return idbww.vbcng(this, HasPresharedKey(serverHello) ? (xhpwh)4 : (xhpwh)5, this.shbqa);
        }

        private static bool HasPresharedKey(gqjyg serverHello) {
            return serverHello.osags;
        }
    }
}
