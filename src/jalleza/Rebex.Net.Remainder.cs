namespace jalleza
{
    internal interface vaoeg : System.IDisposable
    {
        System.Collections.Generic.IEnumerable<xznkx> gtlil { get; }
        fgfsd<xznkx> srijn { get; }
        int lvssb { get; }
        fgfsd<xznkx> rckuo(noxfr p0);
        int naisq();
        bool lsfch(noxfr p0);
        void wyunf(xznkx p0);
        void acnht();
    }
    internal interface vmisg : System.IDisposable
    {
        nxvxc jroqg(hbjdx p0, fgfsd<Rebex.Security.Cryptography.AsymmetricKeyAlgorithm> p1);
        bool kndnb(hbjdx p0);
    }

    /// <summary>
    /// kddrj is exposed as a Task so callers can await its completion. Dispose is separate and is
    /// not implied by that task finishing.
    /// </summary>
    internal interface votne : jkwqb, System.IDisposable
    {
        System.Threading.Tasks.Task kddrj { get; }
        System.Threading.Tasks.Task<xhpwh> yhopm();
        System.Threading.Tasks.Task<skwur<Rebex.Net.TlsVersion>> rwntb(gwnlf p0);
        System.Threading.Tasks.Task aivwt(skwur<qqyed> p0, oexfb p1);
        System.Threading.Tasks.Task qswqa();
    }

    /// <summary>
    /// zgsgr returns another wdfra, which is IDisposable in its own right and needs its own Dispose
    /// call.
    /// </summary>
    internal interface wdfra : System.IDisposable
    {
        vshtg fnzck { get; }
        Rebex.Security.Cryptography.HashingAlgorithmId nvmok { get; }
        jatwy lslck { get; }
        void yciyt(holxl<byte> p0);
        vshtg wpbpn { get; }
        wdfra zgsgr();
    }

    /// <summary>
    /// This interface combines many contracts, including IDisposable, so an implementer must
    /// dispose of everything it owns in a single Dispose call.
    /// </summary>
    internal interface wlqon : wajqj, jghxm, wyrbw, System.IDisposable, jkwqb, sawxa, khlbj
    {
        System.Threading.Tasks.Task pgwqv(qqyed p0);
        System.Threading.Tasks.Task hkvve(xaedt p0);
        System.Threading.Tasks.Task uabta(gtgvf p0);
        System.Threading.Tasks.Task<int> cxbkf(wehkf p0, fgfsd<jzczg> p1, fgfsd<jzczg> p2);
        System.Threading.Tasks.Task<int> cldsc(wehkf p0, fgfsd<jzczg> p1, fgfsd<jzczg> p2, bool p3);
        System.Threading.Tasks.Task<oexfb> oadfv();
        System.Threading.Tasks.Task sagdt(fgfsd<jzczg> p0);
    }
    internal interface wqteh
    {
        void dplzx(eygdy p0, bool p1, int p2);
        /// <summary>
        /// Takes the same arguments as dplzx but returns a wqteh.
        /// </summary>
        wqteh zzwlx(eygdy p0, bool p1, int p2);
        void hbysb(byte[] p0, int p1, int p2);
        void poqbv();
        void wkoxf(ogouy p0);
    }
    internal interface wrgsv : icbze
    {
        /// <summary>
        /// T is inferred from p2, so callers usually need no explicit type argument.
        /// </summary>
        shntl fgrhx<T>(shntl p0, string p1, T p2);
    }


    internal interface xaedt : stkty
    {
        tktzh vfrek { get; }
        int rzypu { get; }
    }
    /// <summary>
    /// The methods take a TLS 1.3 standard cipher suite. Each suite determines the algorithms that
    /// the returned objects use.
    /// </summary>
    internal interface xebsp : mptav, System.IDisposable
    {
        /// <summary>
        /// Each pair differs only by the lnmqt argument: tejix and bdyyj return jidev, while hnjoq
        /// and xmgty return uoflm.
        /// </summary>
        jidev tejix(Rebex.Net.Tls13.StandardCipherSuite p0, jajxj p1, lnmqt p2);
        jidev bdyyj(Rebex.Net.Tls13.StandardCipherSuite p0, jajxj p1);
        uoflm hnjoq(Rebex.Net.Tls13.StandardCipherSuite p0, jajxj p1, lnmqt p2);
        uoflm xmgty(Rebex.Net.Tls13.StandardCipherSuite p0, jajxj p1);
    }
    internal interface xiiea
    {
        void kerwo(uzgtp p0);
    }

    internal interface xildc : System.IDisposable
    {
        qymbl ewyeg(itsql p0, holxl<byte> p1, Rebex.Security.Cryptography.HashingAlgorithmId p2);
    }

    internal interface xplqq : System.IDisposable
    {
        qdkqq hovux(hbjdx p0);
        bool mrsel(hbjdx p0, holxl<byte> p1);
    }

    /// <summary>
    /// Has every base of wlqon except khlbj, so an ygyuj cannot be passed where a wlqon is
    /// required.
    /// </summary>
    internal interface ygyuj : wajqj, jghxm, wyrbw, System.IDisposable, jkwqb, sawxa
    {
        ofuao<int> ontrx(System.ArraySegment<byte> p0);
        ofuao<int> vnxjh(System.ArraySegment<byte> p0);
    }

    internal interface yuhcg
    {
        skwur<qzvgj> woneu(holxl<byte> p0, hdzqm p1, fgfsd<nuecu> p2, qplft p3);
        skwur<qzvgj> ssfoz(holxl<byte> p0, hdzqm p1, qirzk p2, fgfsd<nuecu> p3, qplft p4);
    }
}
