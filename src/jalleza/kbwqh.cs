/*
 * Holds handshake working data in public fields with no behaviour of its own: a key schedule slot,
 * key schedules per KeyScheduleType, certificate chains, a bool, ints, a tracer and a stack of
 * eikrv states. Callers read and write the fields directly.
 */
namespace jalleza
{
    using System.Collections.Generic;
    using Rebex.Net.Tls13.CryptoServices.KeySchedule;
    using Rebex.Security.Certificates;

    internal class kbwqh
    {
        public fgfsd<jzczg> qkcjv;

        /// <summary>
        /// kallr equality looks only at the message type, so List searches such as Contains or
        /// IndexOf match entries by type.
        /// </summary>
        public List<kallr> khxpa;

        public IDictionary<KeyScheduleType, jzczg> dcziu;

        public eqwrb<xbkqe> ldsdc;

        public fgfsd<rhysd> ratsg;

        public fgfsd<CertificateChain> jupxj;

        public fgfsd<CertificateChain> qwpml;

        public bool qybhx;

        public dhupo imwjt;

        public gwnlf xddln;

        public fgfsd<pyipi> dnsoo;

        public fgfsd<pyipi> xyqpa;

        public fgfsd<gqjyg> tprvu;

        public fgfsd<gqjyg> sorjz;

        public int pzpez;

        public ntgic aqjjw;

        public Stack<eikrv> jeiti;

        public int? uzspx;
    }
}
