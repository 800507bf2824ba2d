/*
 * Handles the client's CertificateVerify step of a TLS handshake on the server side. rdquf checks
 * the message's signature algorithm, builds the client certificate chain from the most recent
 * certificate message, verifies that chain, and checks the CertificateVerify signature against its
 * leaf certificate. The chain is then recorded on the handshake state and on the connection info,
 * and the result names the next state. Each step returns an skwur value, and vbahe threads these
 * values through rgntq.nijzc and rgntq.tvmil calls in that order. rzuwo is a second state that
 * only passes its own xhpwh value to the base constructor.
 */
namespace jalleza
{
   internal class rdquf : ksfhz
   {
      /// <summary>
      /// Used by ParseCertificate to build the chain and to verify it, and by ValidateSignature to
      /// check the signature.
      /// </summary>
      private readonly nquso certificateService;
      private readonly mcfqt connectionInfo;
      private const string SignatureAlgorithmNotAllowed = "Client certificate signature uses signature algorithm which is not allowed by the CertificateRequest-SignatureAlgorithms extension.";
      private const string CertificateValidationFailed = "Validation of Client Certificate failed with: {0}.";
      private const string BadCertificateVerifySignature = "Bad Client CertificateVerify.Signature.";
      private const string CannotBuildCertificateChain = "Cannot build valid certificate chain.";

      public rdquf(hppih handshakeConnectionStateFactory, tzkix messageSerializer, ksfhz previousState, nquso certificateService, mcfqt tlsConnectionInfo) : base(handshakeConnectionStateFactory, messageSerializer, previousState, xhpwh.fnmwn)
      {
         // StoreClientCertificate reads and writes this object, so a null is rejected here rather
         // than partway through a handshake.
         if (tlsConnectionInfo == null)
         {
            throw new System.ArgumentNullException("tlsConnectionInfo");
         }
         this.certificateService = certificateService;
         connectionInfo = tlsConnectionInfo;
      }

      protected override skwur<vzbal> vbahe(uiayr message)
      {
         // The steps run in order: algorithm check, chain parsing, xxarm, chain storage, then next
         // state. Each step's value is paired with the previous ones.
         skwur<uiayr> validatedMessage = ValidateMessage(message);

         skwur<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>> withChain =
            rgntq.nijzc<uiayr, Rebex.Security.Certificates.CertificateChain, jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>>(
               validatedMessage,
               validMessage => ParseCertificate(message),
               (validMessage, chain) => new jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>(validMessage, chain));

         skwur<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>> withHandshakeData =
            rgntq.nijzc<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns, gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>>(
               withChain,
               messageAndChain => xxarm(message),
               (messageAndChain, handshakeData) => new gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>(messageAndChain, handshakeData));

         skwur<yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>> withStoredChain =
            rgntq.nijzc<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem, yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>>(
               withHandshakeData,
               item => StoreClientCertificate(item.pnlax.dasem),
               (item, stored) => new yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>(item, stored));

         skwur<zbioj<yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>, eikrv>> withNextState =
            rgntq.tvmil<yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>, zbioj<yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>, eikrv>>(
               withStoredChain,
               item => new zbioj<yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>, eikrv>(item, idbww.vbcng(this, xhpwh.xjlli, shbqa)));

         return rgntq.tvmil<zbioj<yumgm<gytgq<jbeam<uiayr, Rebex.Security.Certificates.CertificateChain>, scqns>, vzkem>, eikrv>, vzbal>(
            withNextState,
            item => new vzbal(item.kwudp));
      }

      private skwur<vzkem> StoreClientCertificate(Rebex.Security.Certificates.CertificateChain chain)
      {
         // The state field and the connection info each receive their own copy from kewor,
         // separate from the chain passed in.
         fgfsd<Rebex.Security.Certificates.CertificateChain> clientChain = (fgfsd<Rebex.Security.Certificates.CertificateChain>)chain.kewor();
         ffsow = clientChain;
         var info = connectionInfo;
         var storedChain = (fgfsd<Rebex.Security.Certificates.CertificateChain>)chain.kewor();
         // The new hppll pairs the new chain with the lpgka chains gathered from the entry already
         // stored. Those earlier chains are kept rather than replaced.
         var previous = connectionInfo.zuwpn;
         info.zuwpn = (fgfsd<hppll>)new hppll(storedChain, xbomz.rwulk<Rebex.Security.Certificates.CertificateChain>(xbomz.kgfwv<hppll, fgfsd<Rebex.Security.Certificates.CertificateChain>>(previous, (global::jalleza.hppll entry) => entry.lpgka)));
         return (skwur<vzkem>)vzkem.aaxnw;
      }

      private skwur<Rebex.Security.Certificates.CertificateChain> ParseCertificate(uiayr message)
      {
         // Last picks the most recent ieowg message when the handshake holds more than one.
         ieowg certificateMessage = System.Linq.Enumerable.Last<ieowg>(this.newgf<ieowg>());
         fgfsd<Rebex.Security.Certificates.CertificateChain> chainResult = certificateService.mwvoj(certificateMessage.fdjqz);
         // When wvusl is set, no chain could be built and the step fails before any verification.
         if (chainResult.wvusl)
         {
            return (skwur<Rebex.Security.Certificates.CertificateChain>)zmviz.nrqta("ServerWaitForCertificateVerifyState/parseCertificate - Cannot build valid certificate chain.");
         }
         Rebex.Security.Certificates.CertificateChain chain = chainResult.iwipu();
         try
         {
            // Verification runs before the signature check. ValidateSignature is reached through
            // nijzc only after VerifyCertificate returns.
            skwur<vzkem> verified = VerifyCertificate(certificateService, chain);
            skwur<yapmx<vzkem, vzkem>> signatureChecked = rgntq.nijzc<vzkem, vzkem, yapmx<vzkem, vzkem>>(
               verified,
               verification => ValidateSignature(chain, message),
               (verification, signature) => new yapmx<vzkem, vzkem>(verification, signature));
            skwur<pjzle<yapmx<vzkem, vzkem>, Rebex.Security.Certificates.CertificateChain>> withCopy = rgntq.tvmil<yapmx<vzkem, vzkem>, pjzle<yapmx<vzkem, vzkem>, Rebex.Security.Certificates.CertificateChain>>(
               signatureChecked,
               results => new pjzle<yapmx<vzkem, vzkem>, Rebex.Security.Certificates.CertificateChain>(results, chain.kewor()));
            return rgntq.tvmil<pjzle<yapmx<vzkem, vzkem>, Rebex.Security.Certificates.CertificateChain>, Rebex.Security.Certificates.CertificateChain>(
               withCopy,
               item => item.kpvwu);
         }
         finally
         {
            if (chain != null)
            {
               ((System.IDisposable)chain).Dispose();
            }
         }
      }

      private skwur<vzkem> VerifyCertificate(nquso service, Rebex.Security.Certificates.CertificateChain chain)
      {
         Rebex.Security.Certificates.Certificate leafCertificate = chain.LeafCertificate;
         // The subject name is logged only when a leaf certificate exists. Otherwise the plain
         // message is logged.
         if (leafCertificate == null)
         {
            erbbf.olwlg(Rebex.LogLevel.Debug, "TLS", "Verifying client certificate.");
         }else
            zjooi.fpoxs(erbbf, Rebex.LogLevel.Debug, "TLS", "Verifying client certificate ('{0}').", chain.LeafCertificate.GetSubjectName());
         // Every TlsCertificateAcceptance value other than Accept fails this step. The failure
         // carries that value, formatted into the text, passed through sfwow.okexe, and passed to
         // CertificateVerifier.bavoy with the "client" role.
         Rebex.Net.TlsCertificateAcceptance acceptance = service.muiyi(chain, default(fkyum));
         zjooi.fpoxs(erbbf, Rebex.LogLevel.Debug, "TLS", "Certificate verification result: {0}.", (object)acceptance);
         if (acceptance != Rebex.Net.TlsCertificateAcceptance.Accept)
         {
            return (skwur<vzkem>)zmviz.igciw("ServerWaitForCertificateVerifyState/verifyCertificate - " + apdrl.kmceu(CertificateValidationFailed, (object)acceptance), sfwow.okexe(acceptance), Rebex.Net.CertificateVerifier.bavoy(acceptance, "client", chain, null));
         }
         return (skwur<vzkem>)vzkem.aaxnw;
      }

      private skwur<vzkem> ValidateSignature(Rebex.Security.Certificates.CertificateChain chain, uiayr message)
      {
         // The level check avoids computing the algorithm name with sfwow.czesy when debug logging
         // is off.
         if (zjooi.ivprj(erbbf, Rebex.LogLevel.Debug))
         {
            zjooi.fpoxs(erbbf, Rebex.LogLevel.Debug, "TLS", "Verifying client identity (CertificateVerify message with {0} signature).", sfwow.czesy(message.mqyux));
         }
         // The leaf certificate's key checks message.rvvfx under the algorithm in message.mqyux,
         // together with the fnzck value from fgzht. A false result becomes the bad-signature
         // failure.
         if (!certificateService.adipo(chain.LeafCertificate, message.rvvfx, message.mqyux, (holxl<byte>)fgzht.iwipu().fnzck, aktmr.eckpp))
         {
            return (skwur<vzkem>)zmviz.imlvk("ServerWaitForCertificateVerifyState/validateSignature - Bad Client CertificateVerify.Signature.");
         }
         return (skwur<vzkem>)vzkem.aaxnw;
      }

      private skwur<uiayr> ValidateMessage(uiayr message)
      {
         // The algorithm list comes from the stored message found by bqrsw.pvefz, through its
         // noxfr.boorw extension. The inequality predicate is run over that list with xbavg, and a
         // true result rejects the message as using an algorithm not allowed by the
         // CertificateRequest.
         if (this.quywv<wucnn>(bqrsw.pvefz).iwipu().rckuo(noxfr.boorw).iwipu().vipvh<gujyw>().pqgts.xbavg((oklsv algorithm) => !(message.mqyux == algorithm)))
         {
            return (skwur<uiayr>)zmviz.tgdpt("ServerWaitForCertificateVerifyState/validateMessage - Client certificate signature uses signature algorithm which is not allowed by the CertificateRequest-SignatureAlgorithms extension.");
         }
         // On success the message itself passes on unchanged as the value of the next step.
         return (skwur<uiayr>)message;
      }
   }
}
namespace jalleza
{
   internal class rzuwo : ksfhz
   {
      /// <summary>
      /// Differs from its base only in passing xhpwh.mljkz as its state value.
      /// </summary>
      public rzuwo(hppih handshakeConnectionStateFactory, tzkix messageSerializer, ksfhz previousState) : base(handshakeConnectionStateFactory, messageSerializer, previousState, xhpwh.mljkz)
      {
      }

      protected override skwur<vzbal> wmqna(bfhtk p0)
      {
         // Forwards unchanged to the base handling of bfhtk.
         return base.wmqna(p0);
      }
   }
}
