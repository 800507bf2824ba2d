/*
 * Combines a TLS 1.3 ClientHello with a TLS 1.2 ClientHello built from the same TlsParameters, so
 * that one hello offers both. WithTls12Compatibility builds the TLS 1.2 hello and passes it to
 * MergeWith, which takes fields, cipher suites and extensions from both. Before that,
 * MergeExtensionEntries copies missing noxfr.sibxl entries into the TLS 1.3 hello in place.
 * Helpers also add the application protocol extension and wrap raw bytes as a TLS 1.2 hello.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using jalleza;

namespace jalleza
{ 
    internal static class ClientHelloExtensions
    {
        [hzafr]
        private static holxl<ushort> renegotiationInfoCipherSuites = new holxl<ushort>(new ushort[] { 255 });

        public static pyipi MergeWith(this pyipi tls13ClientHello, oqovk tls12ClientHello)
        {
            if (tls13ClientHello == null)
            {
                throw new ArgumentNullException("tls13ClientHello");
            }

            if (tls12ClientHello == null)
            {
                throw new ArgumentNullException("tls12ClientHello");
            }

            // Each of the two byte fields comes from the TLS 1.2 hello unless its value tests
            // ljzfm, in which case the TLS 1.3 hello's value is kept.
            holxl<byte> probe = fzfnn.sxgrv<byte>(tls12ClientHello.gwdmy);
            holxl<byte> firstField = probe.ljzfm ? tls13ClientHello.sbdrl : (holxl<byte>)tls12ClientHello.gwdmy;
            probe = fzfnn.sxgrv<byte>(tls12ClientHello.cunuw);
            holxl<byte> secondField = probe.ljzfm ? tls13ClientHello.xhxzp : (holxl<byte>)tls12ClientHello.cunuw;
            holxl<ushort> tls12CipherSuites = tls12ClientHello.rtozd();
            // Cipher suites start from the TLS 1.3 list and are combined with the TLS 1.2 list by
            // wxxhn.
            holxl<ushort> mergedCipherSuites = tls13ClientHello.drbvq.wxxhn(tls12CipherSuites);
            ushort[] cipherSuites = mergedCipherSuites.xpgwk();
            xznkx[] tls12Extensions = nwupk.boudj(tls12ClientHello).ToArray();
            // Runs before the TLS 1.3 extensions are read below, because it may replace the
            // noxfr.sibxl extension inside tls13ClientHello.
            ClientHelloExtensions.MergeExtensionEntries(tls12Extensions, tls13ClientHello);
            juoml extensions = juoml.vidrx();
            // TLS 1.2 extensions flagged sogdu are dropped; the rest come first, followed by every
            // TLS 1.3 extension in its own order.
            foreach (xznkx extension in tls12Extensions)
            {
                if (!extension.sogdu)
                {
                    extensions.tmips(extension);
                }
            }

            IEnumerator<xznkx> enumerator = tls13ClientHello.gtlil.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    xznkx extension = enumerator.Current;
                    extensions.tmips(extension);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            // The merged hello carries the fixed version value 771 and keeps fkmec and pibbl from
            // the TLS 1.3 hello.
            return new pyipi((qirzk)771, firstField, secondField, cipherSuites, tls13ClientHello.fkmec, extensions, tls13ClientHello.pibbl);
        }


        /// <summary>
        /// Returns without change when the TLS 1.2 list is empty, has no noxfr.sibxl extension, or
        /// offers no entry that the TLS 1.3 one lacks; SingleOrDefault throws if the TLS 1.2 list
        /// holds that extension more than once.
        /// </summary>
        private static void MergeExtensionEntries(IEnumerable<xznkx> tls12Extensions, pyipi tls13ClientHello)
        {
            if (!tls12Extensions.Any())
            {
                return;
            }

            fgfsd<xznkx> existing = tls13ClientHello.rckuo(noxfr.sibxl);
            lvrfl existingEntries = existing.iwipu().vipvh<lvrfl>();
            xznkx tls12Extension = tls12Extensions.SingleOrDefault(extension => extension.qramj == noxfr.sibxl);
            if (tls12Extension == null)
            {
                return;
            }

            // Except also drops duplicates; for example, TLS 1.3 entries {A, B} and TLS 1.2
            // entries {B, C} leave missing = {C}, and the merged list becomes A, B, C.
            hbjdx[] missing = tls12Extension.vipvh<lvrfl>().mwtpa.Except(existingEntries.mwtpa).ToArray();
            if (!missing.Any())
            {
                return;
            }

            lvrfl merged = new lvrfl(byorp.vnmow<hbjdx>(existingEntries.mwtpa, (holxl<hbjdx>)missing), (bqrsw)1);
            tls13ClientHello.wyunf(merged);
        }


        public static pyipi WithTls12Compatibility(this pyipi tls13ClientHello, TlsParameters parameters)
        {
            if (tls13ClientHello == null)
            {
                throw new ArgumentNullException("tls13ClientHello");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // When no flag of TlsVersion.Any is enabled, the hello is returned as it is and no TLS
            // 1.2 hello is built.
            if (!TlsParametersVersionExtensions.IsVersionEnabled(parameters, TlsVersion.Any))
            {
                return tls13ClientHello;
            }

            oqovk tls12ClientHello = unyac.iwzuc(parameters, true, null, null, false, false, null);
            return tls13ClientHello.MergeWith(tls12ClientHello);
        }

        public static void AddApplicationProtocols(TlsParameters parameters, juoml extensions)
        {
            ClientHelloExtensions.AddApplicationProtocolsExtension(parameters, extensions);
        }

        private static void AddApplicationProtocolsExtension(TlsParameters parameters, juoml extensions)
        {
            string[] configured = parameters.GetApplicationLayerProtocols();
            string[] protocols = configured;
            // A null or empty protocol list adds no extension.
            if (protocols == null || protocols.Length == 0)
            {
                return;
            }
            xexfo extension = new xexfo((ilkok<string>)protocols, (bqrsw)1);
            extensions.tmips(extension);
            return;
        }

        public static oqovk ParseTls12ClientHello(holxl<byte> rawData)
        {
            // Raw data that tests ljzfm is rejected before any parsing.
            if (rawData.ljzfm)
            {
                throw new System.ArgumentException("rawData");
            }

            return new oqovk(rawData.xpgwk(), rawData.lcqmj, rawData.enwcm);
        }
    }
}
