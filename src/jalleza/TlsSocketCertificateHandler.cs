/*
 * Connects the internal certificate logic to a TlsSocket and its TlsParameters. Requests for a
 * local certificate go to the parameters' CertificateRequestHandler, and peer chains go to its
 * CertificateVerifier, both of which receive the socket. cwuqg picks a local chain from the
 * candidates by comparing their algorithms with the peer's signature and certificate algorithm
 * lists, falling back through looser tests.
 */
using Rebex.Net;
using Rebex.Security.Certificates;
using System;
using System.Linq;

namespace jalleza
{
    internal class TlsSocketCertificateHandler : vrqfq
    {
        private readonly TlsSocket socket;
        private readonly TlsParameters parameters;

        public TlsSocketCertificateHandler(Rebex.Net.TlsSocket socket, Rebex.Net.TlsParameters parameters)
        {
            if (socket == null)
            {
                throw new ArgumentNullException("socket");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            this.socket = socket;
            this.parameters = parameters;
        }

        public override fgfsd<CertificateChain> reydw(holxl<Rebex.Security.Certificates.DistinguishedName> issuers)
        {
            CertificateChain certificateChain = this.parameters.CertificateRequestHandler.Request(this.socket, issuers.rbpmn());
            // A chain without a leaf certificate counts as no answer, so the caller gets the empty
            // value rather than a partial chain.
            if (certificateChain != null && certificateChain.LeafCertificate != null)
            {
                return certificateChain;
            }
            return fgfsd<CertificateChain>.qpudl;
        }

        public override holxl<cxygw> ethwg(Rebex.Security.Certificates.CertificateChain chain)
        {
            return ojnuu(chain, parameters.cievm);
        }

        public override fgfsd<CertificateChain> cwuqg(holxl<Rebex.Security.Certificates.CertificateChain> candidates, holxl<oklsv> peerSignatureAlgorithms, holxl<oklsv> peerCertificateAlgorithms)
        {
            holxl<oklsv> localAlgorithms = parameters.rpyrl().tunnl;
            // commonAlgorithms holds the local algorithms that the peer also accepts for
            // signatures; the chain signature checks below use it.
            holxl<oklsv> commonAlgorithms = fzfnn.sxgrv<oklsv>(localAlgorithms.Intersect(peerSignatureAlgorithms).ToArray());
            parameters.evrsn(candidates.rbpmn());
            // A candidate is kept only when its leaf's algorithms from evxla appear in both the
            // peer's certificate list and the local list.
            CertificateChain[] array = candidates.Where(chain =>
            {
                if (chain != null && chain.LeafCertificate != null)
                {
                    return vrqfq.evxla(chain.LeafCertificate, false).Intersect(peerCertificateAlgorithms).Intersect(localAlgorithms).Any();
                }

                return false;
            }).ToArray();
            if (array.Length == 0)
            {
                return fgfsd<CertificateChain>.qpudl;
            }
            CertificateChain[] certificateChainArray = array;
            // First choice, in candidate order: a chain in which every certificate's signature
            // uses a common algorithm.
            for (int i = 0; i < certificateChainArray.Length; i++)
            {
                CertificateChain certificateChain = certificateChainArray[i];
                bool flag = true;
                for (int j = 0; flag && j < certificateChain.Count; j++)
                {
                    if (!TlsSocketCertificateHandler.IsSignatureAllowed(certificateChain, j, commonAlgorithms))
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    return certificateChain;
                }
            }
            certificateChainArray = array;
            // Second choice: a chain whose leaf alone is signed with a common algorithm.
            for (int num = 0; num < certificateChainArray.Length; num++)
            {
                CertificateChain certificateChain = certificateChainArray[num];
                if (TlsSocketCertificateHandler.IsSignatureAllowed(certificateChain, 0, commonAlgorithms))
                {
                    return certificateChain;
                }
            }

            certificateChainArray = array;
            // Last choice: any chain whose leaf signature algorithm is non-zero and not flagged by
            // uhbbp, without checking it against the peer's list.
            for (int k = 0; k < certificateChainArray.Length; k++)
            {
                CertificateChain certificateChain1 = certificateChainArray[k];
                Certificate issuer = (certificateChain1.Count > 1 ? certificateChain1[1] : null);
                oklsv algorithm = vrqfq.qjgji(certificateChain1[0], issuer);
                if (algorithm != 0 && !vrqfq.uhbbp(algorithm))
                {
                    return certificateChain1;
                }
            }
            return fgfsd<CertificateChain>.qpudl;
        }


        /// <summary>
        /// A certificate with uwqfb set passes without a check. Otherwise its issuer is the next
        /// certificate, or null for the last one (for example, index 2 in a three-certificate
        /// chain), and an algorithm of 0 fails.
        /// </summary>
        private static bool IsSignatureAllowed(CertificateChain chain, int index, holxl<oklsv> allowedAlgorithms)
        {
            Certificate certificate = chain[index];
            if (certificate.uwqfb)
            {
                return true;
            }
            int next = index + 1;
            index = next;
            Certificate issuer = (next < chain.Count ? chain[index] : null);
            oklsv algorithm = vrqfq.qjgji(certificate, issuer);
            return algorithm != 0 && allowedAlgorithms.ticsg(allowed => allowed == algorithm);
        }

        public override TlsCertificateAcceptance muiyi(Rebex.Security.Certificates.CertificateChain chain, fkyum serverName)
        {
            this.ujgec();
            // The server name is passed as a string only when bzbcq is set; otherwise the verifier
            // gets null.
            string commonName = (serverName.bzbcq ? (string)serverName : null);
            return this.parameters.CertificateVerifier.Verify(this.socket, commonName, chain);
        }

        public override holxl<Rebex.Security.Certificates.DistinguishedName> bpqpi(fkyum serverName)
        {
            this.ujgec();
            return this.parameters.fjsun();
        }
    }
}
