/*
 * Checks certificate request messages and builds the certificate, CertificateVerify and Finished
 * messages of a TLS handshake. It appends each message it builds to a shared workingSet list.
 * sspio picks a certificate chain through nfqts and adds an ieowg message holding the request
 * context and the provider's certificate entries. It then calls AddCertificateVerify, which adds a
 * signed uiayr message only when a chain was found. dwnhb builds a Finished message with
 * CreateFinished and appends it with AddFinished. The checks ibgdx, zajbq and oiafz return a
 * zmviz.tgdpt failure whose text names the check, or vzkem.aaxnw when the check passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
namespace jalleza
{
    static class jbuwx
    {
        /// <summary>
        /// The error message used when a non-zero length context is provided for Certificate request when
        /// zero was expected.
        /// </summary>
        public const string zpgmz = "Certificate request context should have zero length.";
        /// <summary>
        /// The error message used when request context is not provided for Certificate request.
        /// </summary>
        public const string lazhw = "Certificate request context cannot be empty.";
        private const string MissingSignatureAlgorithmsMessage = "Required one SignatureAlgorithms extension.";
        private const string NoCertificateMessage = "No certificate can be selected.";

        /// <summary>
        /// Fails when the context's rckuo lookup of noxfr.boorw gives an fgfsd with wvusl set.
        /// AddCertificateVerify reads that same noxfr.boorw entry through iwipu.
        /// </summary>
        public static skwur<vzkem> ibgdx(wucnn context)
        {
            fgfsd<xznkx> extension = context.rckuo(noxfr.boorw);
            if (extension.wvusl)
            {
                return zmviz.tgdpt("AuthMessagesCommonLogic/checkSignatureAlgorithmsExtension - " + MissingSignatureAlgorithmsMessage);
            }
            return vzkem.aaxnw;
        }

        /// <summary>
        /// Any byte in slshn fails this check. For example, a one-byte context gives enwcm 1 and
        /// the zpgmz message, while an empty context passes.
        /// </summary>
        public static skwur<vzkem> zajbq(wucnn context)
        {
            holxl<byte> requestContext = context.slshn;
            if (requestContext.enwcm > 0)
            {
                return zmviz.tgdpt("AuthMessagesCommonLogic/CheckIsEmptyCertificateRequestContext - " + zpgmz);
            }
            return vzkem.aaxnw;
        }

        /// <summary>
        /// Checks that the certificate request context is not empty.
        /// </summary>
        /// <param name="context"> The context of the sent certificate request message.</param>
        public static skwur<vzkem> oiafz(wucnn context)
        {
            holxl<byte> requestContext = context.slshn;
            // This is the mirror of zajbq: only a zero enwcm fails, so for any one context exactly
            // one of the two checks succeeds.
            if (requestContext.enwcm == 0)
            {
                return zmviz.tgdpt("AuthMessagesCommonLogic/CheckIsNonEmptyCertificateRequestContext - " + lazhw);
            }
            return vzkem.aaxnw;
        }

        /// <summary>
        /// Calls the certificate provider to get the best certificate for this handshake.
        /// Returns a certificate chain that should be used during client certificate authentication.
        /// </summary>
        public static skwur<fgfsd<CertificateChain>> sspio(fgfsd<wucnn> request, holxl<CertificateChain> candidates, jzczg pendingContext, bool hashAutomatically, List<mqlce> workingSet,
            nquso certificateProvider, wdfra secrets, ksfhz hash, holxl<oklsv> knownAlgorithms, holxl<oklsv> unsuitableCertificateKeyAlgorithms, ntgic logger)
        {
            // The role read from hash picks the path. Under aktmr.nlzsv, a missing request ends
            // the method early and a missing chain is only logged. Under any other role, a missing
            // chain returns an error.
            aktmr role = hash.gepoz;
            if (role == aktmr.nlzsv)
            {
                if (request.wvusl)
                {
                    // With no request, nothing is added to workingSet and no zuzio or xxarm step
                    // runs.
                    return nlaop.dwdzr<CertificateChain>();
                }
                logger.olwlg(LogLevel.Debug, "TLS", "Client certificate authentication was requested.");
            }
            fgfsd<CertificateChain> certificates = nfqts(certificateProvider, candidates, request, role, knownAlgorithms, unsuitableCertificateKeyAlgorithms);
            if (role == aktmr.nlzsv)
            {
                if (certificates.hzeyb)
                {
                    Certificate clientCert = certificates.iwipu().LeafCertificate;
                    if (clientCert != null)
                    {
                        zjooi.fpoxs(logger, LogLevel.Debug, "TLS", "Suitable client certificate is available ('{0}').", clientCert.GetSubject());
                    }
                    else
                    {
                        logger.olwlg(LogLevel.Debug, "TLS", "No suitable client certificate is available.");
                    }
                }
                else
                {
                    logger.olwlg(LogLevel.Debug, "TLS", "No suitable client certificate is available.");
                }
            }
            else if (certificates.wvusl)
            {
                // For roles other than aktmr.nlzsv, the method stops here before any message
                // reaches workingSet.
                return zmviz.fmkis(NoCertificateMessage);
            }
            // Under aktmr.nlzsv with no chain, an ieowg message is still built with
            // holxl<cxygw>.oyfgx entries. Without a request, its context is empty as well.
            holxl<cxygw> certificateEntries = certificates.hzeyb ? certificateProvider.ethwg(certificates.iwipu()) : holxl<cxygw>.oyfgx;
            ieowg clientMessage = new ieowg(request.hzeyb ? request.iwipu().slshn : holxl<byte>.oyfgx, certificateEntries);
            // The message goes into the list before the hash steps. The third mqlce argument is
            // false here, a position AddFinished fills with hashClientHello.
            workingSet.Add(new mqlce(clientMessage, pendingContext, false, hashAutomatically));
            // hash.zuzio takes the message and hash.xxarm takes zuzio's result. Both results are
            // paired in a hoadf, which the next step ignores.
            var transcript = rgntq.nijzc<scqns, scqns, hoadf<scqns, scqns>>(hash.zuzio(clientMessage),
                h => hash.xxarm(h),
                (first, second) => new hoadf<scqns, scqns>(first, second));
            if (request.hzeyb)
            {
                wucnn certificateRequestMessage = request.iwipu();
                // When gjzsa holds, the yfsbo of both the request and the new certificate message
                // go to secrets.yciyt. ForgetCertificateVerify applies the same test to the uiayr
                // message.
                if (certificateRequestMessage.gjzsa())
                {
                    secrets.yciyt(certificateRequestMessage.yfsbo);
                    secrets.yciyt(clientMessage.yfsbo);
                }
            }
            // The result is the chain chosen by nfqts, not the list from AddCertificateVerify;
            // workingSet gains its messages by being mutated.
            return rgntq.nijzc<hoadf<scqns, scqns>, List<mqlce>, fgfsd<CertificateChain>>(transcript,
                s => AddCertificateVerify(workingSet, hashAutomatically, request, certificateProvider, certificates, pendingContext, secrets, hash, logger),
                (s, list) => certificates);
        }

        /// <summary>
        /// Asks the certificate provider for a certificate chain suitable for this handshake.
        /// </summary>
        public static fgfsd<CertificateChain> nfqts(nquso certificateProvider, holxl<CertificateChain> candidates, fgfsd<wucnn> request,
            aktmr role, holxl<oklsv> knownAlgorithms, holxl<oklsv> unsuitableCertificateKeyAlgorithms)
        {
            // Under aktmr.nlzsv, selection uses only distinguished names from the request's
            // noxfr.mfkxa entry, and candidates and both algorithm lists are ignored. Other roles
            // use cwuqg with those three arguments instead.
            if (role == aktmr.nlzsv)
            {
                fgfsd<xznkx> authorityExtension = (request.hzeyb) ? request.iwipu().rckuo(noxfr.mfkxa) : fgfsd<xznkx>.qpudl;
                // If either the request or its noxfr.mfkxa entry is absent, reydw receives
                // holxl<DistinguishedName>.oyfgx.
                holxl<DistinguishedName> distinguishedNames = (authorityExtension.hzeyb) ? authorityExtension.iwipu().vipvh<iniky>().clqpg : holxl<DistinguishedName>.oyfgx;
                return certificateProvider.reydw(distinguishedNames);
            }
            return certificateProvider.cwuqg(candidates, knownAlgorithms, unsuitableCertificateKeyAlgorithms);
        }

        /// <summary>
        /// Creates the Finished message and adds it to the working set.
        /// </summary>
        /// <param name="hmacInput">A function computing a keyed message digest.</param>
        /// <param name="hashAutomatically">Whether to automatically include the message hash in a TLS transcript.</param>
        public static skwur<List<mqlce>> dwnhb(List<mqlce> workingSet, bool hashAutomatically, Func<itsql, vshtg, HashingAlgorithmId, holxl<byte>> hmacInput, jzczg pendingContext, bool hashClientHello,
            wdfra secrets, ksfhz hash)
        {
            // CreateFinished takes the traffic secrets from pendingContext.ffpim. Its fsdva is
            // paired with the mqlce that AddFinished appended, the pair is then dropped, and the
            // same workingSet instance is returned.
            var finishedMessages = rgntq.tvmil<fsdva, qbfic<fsdva, mqlce>>(CreateFinished(pendingContext.ffpim, hmacInput, secrets, hash),
                finishedMessage => new qbfic<fsdva, mqlce>(finishedMessage, AddFinished(finishedMessage, pendingContext, workingSet, hashAutomatically, hashClientHello)));
            return rgntq.tvmil<qbfic<fsdva, mqlce>, List<mqlce>>(finishedMessages, pair => workingSet);
        }

        private static skwur<List<mqlce>> AddCertificateVerify(List<mqlce> workingSet, bool hashAutomatically, fgfsd<wucnn> request, nquso certificateProvider,
            fgfsd<CertificateChain> certificates, fgfsd<jzczg> pendingContext, wdfra secrets, ksfhz hash, ntgic logger)
        {
            // With no chain, no uiayr message is built and the list comes back unchanged. This is
            // how the aktmr.nlzsv path with no suitable certificate ends up without a
            // CertificateVerify.
            if (certificates.wvusl)
            {
                return workingSet;
            }
            // Without a request, the signature algorithm entry is taken from hash.kvape instead.
            fgfsd<xznkx> signatureAlgorithmsExtension = (request.hzeyb) ? request.iwipu().rckuo(noxfr.boorw) : hash.kvape.iwipu().rckuo(noxfr.boorw);
            gujyw signatureAlgorithms = signatureAlgorithmsExtension.iwipu().vipvh<gujyw>();
            gwnlf cryptoProviderSettings = hash.vluoq;
            holxl<oklsv> knownAlgorithms = signatureAlgorithms.pqgts;
            holxl<oklsv> knownSpecs = cryptoProviderSettings.ropyv;
            // Only algorithms present both in the extension's pqgts and in the settings' ropyv
            // reach rzohk. Intersect keeps pqgts order and drops duplicates; for example, pqgts
            // {A, B, A, C} and ropyv {C, A} give {A, C}.
            IEnumerable<oklsv> signedVerified = knownAlgorithms.Intersect(knownSpecs);
            if (hash.gepoz == aktmr.nlzsv)
            {
                logger.olwlg(LogLevel.Info, "TLS", "Performing client certificate authentication.");
            }
            // rzohk receives the leaf certificate of the chosen chain together with secrets.fnzck
            // and the role. Its kbsbh and wourp become the two fields of the uiayr message.
            zcepf certificateVerify = certificateProvider.rzohk(certificates.iwipu().LeafCertificate, signedVerified, secrets.fnzck, hash.gepoz);
            // sfwow.czesy is called for the log text only when ivprj reports that Debug logging is
            // on.
            if (zjooi.ivprj(logger, LogLevel.Debug))
            {
                zjooi.fpoxs(logger, LogLevel.Debug, "TLS", "Generated CertificateVerify message with {0} signature.", sfwow.czesy(certificateVerify.kbsbh));
            }
            uiayr verify = new uiayr(certificateVerify.kbsbh, certificateVerify.wourp);
            workingSet.Add(new mqlce(verify, pendingContext, false, hashAutomatically));
            // This is the same zuzio-then-xxarm sequence as the certificate message, wrapped here
            // in an hdchp pair that the following step also ignores.
            var transcript = rgntq.nijzc<scqns, scqns, hdchp<scqns, scqns>>(hash.zuzio(verify),
                h => hash.xxarm(h),
                (first, second) => new hdchp<scqns, scqns>(first, second));
            return rgntq.nijzc<hdchp<scqns, scqns>, vzkem, List<mqlce>>(transcript,
                t => ForgetCertificateVerify(secrets, request, verify),
                (t, done) => workingSet);
        }

        private static skwur<vzkem> ForgetCertificateVerify(wdfra secrets, fgfsd<wucnn> request, uiayr verify)
        {
            // Without a request, there is no gjzsa test, so the uiayr yfsbo never reaches yciyt.
            if (request.wvusl)
            {
                return vzkem.aaxnw;
            }
            if (request.iwipu().gjzsa())
            {
                secrets.yciyt(verify.yfsbo);
            }
            return vzkem.aaxnw;
        }

        /// <summary>
        /// Computes a keyed message digest of corresponding <paramref name="hmacInput"/>.
        /// </summary>
        private static skwur<fsdva> CreateFinished(dxcmz trafficSecrets, Func<itsql, vshtg, HashingAlgorithmId, holxl<byte>> hmacInput, wdfra secrets, ksfhz hash)
        {
            // Under aktmr.nlzsv the ooudb secret is used, and under any other role jqjmb is used.
            // The cast to itsql lets both branches share one type.
            itsql handshakeSecret = (hash.gepoz == aktmr.nlzsv) ? (itsql)trafficSecrets.ooudb : (itsql)trafficSecrets.jqjmb;
            // hmacInput receives the chosen secret, secrets.fnzck and secrets.nvmok. The bytes it
            // returns become the fsdva message's only constructor argument.
            holxl<byte> signature = hmacInput(handshakeSecret, secrets.fnzck, secrets.nvmok);
            fsdva finished = new fsdva(signature);
            // The fsdva is returned once zuzio and xxarm have run; neither of their results is
            // kept.
            return rgntq.nijzc<scqns, scqns, fsdva>(hash.zuzio(finished),
                h => hash.xxarm(finished),
                (first, second) => finished);
        }

        private static mqlce AddFinished(fsdva finishedMessage, jzczg pendingContext, ICollection<mqlce> workingSet, bool hashAutomatically, bool hashClientHello)
        {
            // hashClientHello and hashAutomatically fill the third and fourth mqlce parameters.
            // The Finished message is the only one in this class whose third argument can be true.
            mqlce message = new mqlce(finishedMessage, pendingContext, hashClientHello, hashAutomatically);
            workingSet.Add(message);
            return message;
        }
    }
}
