/*
 * Handles the server's CertificateVerify message on the client side of a TLS 1.3 handshake. vbahe
 * first runs ParseCertificate, which checks the message's signature algorithm, builds and verifies
 * the server chain from the earlier Certificate message, and checks the signature. It then pairs
 * that chain with xxarm(p0), stores it through StoreServerCertificateChain, and wraps the state
 * made by idbww.vbcng in a vzbal. Failures come back as skwur values built by zmviz factories;
 * only the constructor's null checks throw.
 */
namespace jalleza {
    internal class wwbrc: ksfhz {
        private const string NotAllowedByClientHello = "CertificateVerify signature uses signature algorithm which is not allowed by the ClientHello-SignatureAlgorithms extension.";
        private const string NotAllowedByProtocol = "CertificateVerify signature uses signature algorithm which is not allowed by TLS 1.3 protocol.";
        private const string NotCompatibleWithKey = "CertificateVerify signature uses signature algorithm which is not compatible with the provided certificate's public key.";
        private const string ValidationFailedFormat = "Validation of Server Certificate failed with: {0}.";
        private const string BadSignature = "Bad Server CertificateVerify.Signature.";
        private const string CannotBuildChain = "Cannot build valid certificate chain.";

        /// <summary>
        /// Each failure message starts with one of these prefixes, chosen by the method that
        /// reports it, so a logged error shows which step rejected the message.
        /// </summary>
        private const string ParsePrefix = "ClientWaitForCertificateVerifyState/parseCertificate  - ";
        private const string VerifyPrefix = "ClientWaitForCertificateVerifyState/verifyCertificate - ";
        private const string ValidatePrefix = "ClientWaitForCertificateVerifyState/validateSignature - ";

        private readonly nquso certificateService;
        private readonly mcfqt connectionInfo;

        public wwbrc( hppih handshakeConnectionStateFactory, ksfhz previousState, tzkix handshakeSerializer, nquso certificateService, mcfqt tlsConnectionInfo ) : base( handshakeConnectionStateFactory, handshakeSerializer, previousState, xhpwh.ppnel ) {
            // These checks run after the base constructor, so a null service fails construction
            // only once the base has already taken its arguments.
            if ( certificateService == null )
                throw new System.ArgumentNullException( "certificateService" );
            if ( tlsConnectionInfo == null )
                throw new System.ArgumentNullException( "tlsConnectionInfo" );
            this.certificateService = certificateService;
            connectionInfo = tlsConnectionInfo;
        }

        protected override skwur<vzbal> vbahe( uiayr p0 ) {
            // Combines the chain from ParseCertificate with the result of xxarm(p0); xxarm gets
            // the original message, not the chain, and the pair is kept as a njlzq.
            skwur<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>> chainWithKeys = rgntq.nijzc<Rebex.Security.Certificates.CertificateChain, scqns, njlzq<Rebex.Security.Certificates.CertificateChain, scqns>>(
                ParseCertificate( p0 ),
                chain => xxarm( p0 ),
                ( chain, keys ) => new njlzq<Rebex.Security.Certificates.CertificateChain, scqns>( chain, keys ) );

            // Stores item.svugu, the validated chain, before any next state is built, so
            // connectionInfo and zsecv hold it by the time the transition is created.
            skwur<opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>> stored = rgntq.nijzc<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem, opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>>(
                chainWithKeys,
                item => StoreServerCertificateChain( item.svugu ),
                ( item, done ) => new opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>( item, done ) );

            // The next state is made from this state, xhpwh.uehja and shbqa; the earlier results
            // ride along in the ftdxd wrapper but only pxdmw is used below.
            skwur<ftdxd<opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>, eikrv>> withNextState = rgntq.tvmil<opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>, ftdxd<opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>, eikrv>>(
                stored,
                item => new ftdxd<opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>, eikrv>( item, idbww.vbcng( this, xhpwh.uehja, shbqa ) ) );

            return rgntq.tvmil<ftdxd<opbgl<njlzq<Rebex.Security.Certificates.CertificateChain, scqns>, vzkem>, eikrv>, vzbal>(
                withNextState,
                item => new vzbal( item.pxdmw ) );
        }

        private skwur<Rebex.Security.Certificates.CertificateChain> ParseCertificate( uiayr p0 ) {
            asest serverHello = this.quywv<asest>( bqrsw.zobeo ).iwipu();
            pyipi clientHello = kvape.iwipu();
            ieowg certificateMessage = this.quywv<ieowg>( bqrsw.pimsi ).iwipu();
            gwnlf serverInfo = serverHello.ibsmg;
            oklsv signatureAlgorithm = p0.mqyux;

            // The algorithm must appear in the ClientHello signature-algorithms list; for example,
            // if the client offered two algorithms and the server signed with a third, parsing
            // stops here before any chain is built.
            holxl<oklsv> offeredAlgorithms = clientHello.rckuo( noxfr.boorw ).iwipu().vipvh<gujyw>().pqgts;
            if ( !offeredAlgorithms.ticsg( algorithm => algorithm == signatureAlgorithm ) )
                return zmviz.tgdpt( ParsePrefix + NotAllowedByClientHello );

            // Even an offered algorithm is rejected when certificateService.nonto refuses it,
            // which the message text ties to TLS 1.3 rules.
            if ( !certificateService.nonto( signatureAlgorithm ) )
                return zmviz.tgdpt( ParsePrefix + NotAllowedByProtocol );

            fgfsd<Rebex.Security.Certificates.CertificateChain> builtChain = certificateService.mwvoj( certificateMessage.fdjqz );
            // A chain that cannot be built is reported through nrqta, a different failure factory
            // from the tgdpt used for the algorithm checks.
            if ( builtChain.wvusl )
                return zmviz.nrqta( ParsePrefix + CannotBuildChain );

            // The chain is disposed when this block exits, so every value that leaves the method
            // comes from chain.kewor() rather than chain itself.
            using ( Rebex.Security.Certificates.CertificateChain chain = builtChain.iwipu() ) {
                if ( !certificateService.zwsje( chain, signatureAlgorithm ) )
                    return zmviz.tgdpt( ParsePrefix + NotCompatibleWithKey );

                // The verification result is paired with fgzht.iwipu().fnzck, the byte sequence
                // that ValidateSignature later receives as item.lypia.
                skwur<gribo<vzkem, vshtg>> verified = rgntq.tvmil<vzkem, gribo<vzkem, vshtg>>(
                    VerifyCertificate( certificateService, chain, serverInfo.pffgd ),
                    result => new gribo<vzkem, vshtg>( result, fgzht.iwipu().fnzck ) );

                // The signature is checked only after VerifyCertificate has accepted the chain.
                skwur<ykzez<gribo<vzkem, vshtg>, vzkem>> validated = rgntq.nijzc<gribo<vzkem, vshtg>, vzkem, ykzez<gribo<vzkem, vshtg>, vzkem>>(
                    verified,
                    item => ValidateSignature( chain, p0, item.lypia ),
                    ( item, done ) => new ykzez<gribo<vzkem, vshtg>, vzkem>( item, done ) );

                // kewor() is called while the chain is still undisposed, inside the using block.
                skwur<gfhrk<ykzez<gribo<vzkem, vshtg>, vzkem>, Rebex.Security.Certificates.CertificateChain>> withChain = rgntq.tvmil<ykzez<gribo<vzkem, vshtg>, vzkem>, gfhrk<ykzez<gribo<vzkem, vshtg>, vzkem>, Rebex.Security.Certificates.CertificateChain>>(
                    validated,
                    item => new gfhrk<ykzez<gribo<vzkem, vshtg>, vzkem>, Rebex.Security.Certificates.CertificateChain>( item, chain.kewor() ) );

                return rgntq.tvmil<gfhrk<ykzez<gribo<vzkem, vshtg>, vzkem>, Rebex.Security.Certificates.CertificateChain>, Rebex.Security.Certificates.CertificateChain>(
                    withChain,
                    item => item.zovua );
            }
        }

        private skwur<vzkem> StoreServerCertificateChain( Rebex.Security.Certificates.CertificateChain p0 ) {
            // The zsecv field and connectionInfo each get their own kewor() result from the same
            // chain.
            zsecv = p0.kewor();
            fgfsd<hppll> previous = connectionInfo.zuwpn;
            // The new hppll keeps the xugff value of any earlier zuwpn entry, flattened by
            // xbomz.rwulk, and adds this chain.
            connectionInfo.zuwpn = new hppll(
                xbomz.rwulk<Rebex.Security.Certificates.CertificateChain>( xbomz.kgfwv<hppll, fgfsd<Rebex.Security.Certificates.CertificateChain>>( previous, info => info.xugff ) ),
                p0.kewor() );
            return vzkem.aaxnw;
        }

        private skwur<vzkem> VerifyCertificate( nquso p0, Rebex.Security.Certificates.CertificateChain p1, fkyum p2 ) {
            Rebex.Security.Certificates.Certificate leaf = p1.LeafCertificate;
            // A chain without a leaf is still verified; only the log line loses the subject name.
            if ( leaf == null )
                erbbf.olwlg( Rebex.LogLevel.Debug, "TLS", "Verifying server certificate." );
            else
                zjooi.fpoxs( erbbf, Rebex.LogLevel.Debug, "TLS", "Verifying server certificate ('{0}').", p1.LeafCertificate.GetSubjectName() );

            // Every acceptance other than Accept fails, and the failure carries the acceptance
            // value, sfwow.okexe(acceptance) and a text from CertificateVerifier.bavoy for the
            // server chain.
            Rebex.Net.TlsCertificateAcceptance acceptance = p0.muiyi( p1, p2 );
            zjooi.fpoxs( erbbf, Rebex.LogLevel.Debug, "TLS", "Certificate verification result: {0}.", acceptance );
            if ( acceptance != Rebex.Net.TlsCertificateAcceptance.Accept )
                return zmviz.igciw( VerifyPrefix + apdrl.kmceu( ValidationFailedFormat, acceptance ), sfwow.okexe( acceptance ), Rebex.Net.CertificateVerifier.bavoy( acceptance, "server", p1, p2.wyagc ) );
            return vzkem.aaxnw;
        }

        private skwur<vzkem> ValidateSignature( Rebex.Security.Certificates.CertificateChain p0, uiayr p1, holxl<byte> p2 ) {
            // The level check skips building the algorithm name through sfwow.czesy when debug
            // logging is off.
            if ( zjooi.ivprj( erbbf, Rebex.LogLevel.Debug ) )
                zjooi.fpoxs( erbbf, Rebex.LogLevel.Debug, "TLS", "Verifying server identity (CertificateVerify message with {0} signature).", sfwow.czesy( p1.mqyux ) );
            // The signature p1.rvvfx is checked against the leaf certificate under the message's
            // algorithm over the bytes p2; a mismatch is reported through imlvk.
            if ( !certificateService.adipo( p0.LeafCertificate, p1.rvvfx, p1.mqyux, p2, aktmr.nlzsv ) )
                return zmviz.imlvk( ValidatePrefix + BadSignature );
            return vzkem.aaxnw;
        }
    }
}
