/*
 * Declares shared enumerations, constant sets, interfaces and delegates for the namespace, with no
 * executable logic, so the only behaviour here is what C# attaches to these declarations.
 * Byte-backed enums cap their members at 255, and several int-backed enums leave zero unnamed, so
 * a default-initialised field of those types holds a value that matches no member. The interfaces
 * describe contracts for byte-oriented data access, a disposable source of typed values with a
 * factory that produces it, and a provider of System.Security.Cryptography transforms.
 */
namespace jalleza
{

    internal enum vbapy : byte
    {
        fnwzf = 0,
        wrfbf = 1,
    }

    /// <summary>
    /// Members run from 23 to 29 with no zero member, so default(vdzqe) is 0, which has no name,
    /// and a cast from any int is not range-checked.
    /// </summary>
    internal enum vdzqe : int
    {
        bhxop = 23,
        lgnft = 24,
        cewlm = 25,
        jovac = 26,
        oggbv = 27,
        bfnqn = 28,
        ghwgi = 29,
    }

    /// <summary>
    /// The long-typed method argument and property let positions or counts go beyond int range,
    /// unlike an ordinary byte array, which guavm returns.
    /// </summary>
    internal interface vkbgl
    {
        byte[] guavm();
        void vkgdt(System.IO.Stream p0);
        byte vzpon(long p0);
        long ckojq { get; }
    }

    internal enum vknna : byte
    {
        qbeuu = 0,
        txrcf = 1,
    }

    /// <summary>
    /// Synchronous counterpart of zddha. ArraySegment&lt;T0&gt; is a struct that refers to the
    /// caller's array, so the callee sees the same underlying elements, not a copy.
    /// </summary>
    internal delegate int vracl<T0>(System.ArraySegment<T0> segment);

    /// <summary>
    /// Values jump from 2 to 11 and from 16 to 20. Values in those gaps can still be cast into the
    /// enum, but they have no name.
    /// </summary>
    internal enum vresz : byte
    {
        exdio = 0,
        leevq = 1,
        phomb = 2,
        bxcht = 11,
        fyvxn = 12,
        zfibk = 13,
        bcdmh = 14,
        fnwcj = 15,
        owipb = 16,
        zshyn = 20,
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 is not a named member.
    /// </summary>
    internal enum vulln : int
    {
        sfamu = 1,
        ajdjw = 2,
        insfs = 3,
        midfm = 4,
        auion = 5,
        rnanq = 6,
        akbif = 7,
        acvjs = 8,
        jxrpn = 9,
        sleau = 10,
        ejcax = 11,
        uyjgq = 12,
        rowqw = 13,
        hjqfs = 14,
        fzmix = 15,
        qfwkt = 16,
        vltnl = 17,
        yrtwo = 18,
        yxont = 19,
        cfiit = 20,
        scfoq = 21,
        tngep = 22,
        kaqif = 23,
        aixge = 24,
        adrvm = 25,
        bgzry = 26,
        tsfqc = 27,
    }

    internal enum vvrpp : int
    {
        xpsnu = 0,
        smxni = 1,
        jqmfm = 2,
        vcvke = 3,
    }

    internal enum vwmyz : int
    {
        fyssm = 0,
        boljh = 1,
        cnveb = 2,
        fepku = 3,
    }

    /// <summary>
    /// Adds one ulong-returning method on top of fplly, so an implementer must satisfy both
    /// contracts.
    /// </summary>
    internal interface vytan : fplly
    {
        ulong dnvvl();
    }

    /// <summary>
    /// Being IDisposable, an implementer can be released through a using block. irnaw takes five
    /// holxl&lt;byte&gt; arguments and returns an int.
    /// </summary>
    internal interface wlkpr : System.IDisposable
    {
        int irnaw(holxl<byte> p0, holxl<byte> p1, holxl<byte> p2, holxl<byte> p3, holxl<byte> p4);
    }

    internal enum wuonx : int
    {
        ahqhj = 0,
        cxwwr = 1,
    }

    internal enum wuvgf : int
    {
        moula = 0,
        oanqd = 1,
        bmicy = 2,
    }

    internal interface wxpms
    {
        System.Threading.Tasks.Task<int> jewwm();
        string wwiwm { get; }
    }

    internal interface xgetq
    {
        ulong znzko { get; }
    }

    internal enum xhpwh : int
    {
        biuys = 0,
        kybzt = 1,
        vrrgz = 2,
        hljkg = 3,
        uehja = 4,
        beuqe = 5,
        pqhzk = 6,
        ppnel = 7,
        vvjes = 8,
        wjcds = 9,
        lyjqp = 10,
        ufuve = 11,
        axjfu = 12,
        mljkz = 13,
        exncb = 14,
        xjlli = 15,
        xptdv = 16,
        fnmwn = 17,
        gzthk = 18,
        avjvo = 19,
    }

    /// <summary>
    /// Values 3 and 5 are skipped. A cast can still produce them, and they then have no name.
    /// </summary>
    internal enum xpfim : int
    {
        rewle = 0,
        kxrnb = 1,
        terpu = 2,
        kjsex = 4,
        okfis = 6,
        loijs = 7,
    }

    internal enum xpsmb : int
    {
        tstud = 1,
        zckad = 2,
    }

    /// <summary>
    /// Byte-backed, so any member added must stay within 0 to 255. The largest member here is 100.
    /// </summary>
    internal enum xsgpt : byte
    {
        wncsw = 0,
        zydss = 10,
        wrpdb = 20,
        lpyrt = 21,
        uxwyl = 22,
        gaekb = 30,
        uxehk = 40,
        zzewh = 41,
        flymm = 42,
        ldqgv = 43,
        jajeb = 44,
        gupdh = 45,
        ndtuk = 46,
        xtcrw = 47,
        zbtjo = 48,
        wvyqf = 49,
        mbgzc = 50,
        buspl = 51,
        mimvn = 60,
        xzpcd = 70,
        bfmxf = 71,
        kpiky = 80,
        kmpij = 90,
        fxbpe = 100,
    }

    /// <summary>
    /// Int-backed, so each member fits in 32 bits. ghosa is the only zero member and therefore the
    /// default value.
    /// </summary>
    internal enum xvklp : int
    {
        ghosa = 0,
        ksdph = 1162040064,
        iuedr = 1162038016,
        sirhe = 1162036304,
        lvrrj = 1162036310,
        unvbc = 1162038096,
        yptkb = 1162038102,
        osqsq = 1162036224,
        giepi = 4539211,
    }

    internal enum xxowp : int
    {
        zniwg = 0,
        yigkt = 1,
        envvq = 2,
    }

    /// <summary>
    /// Several names share a value: 30 for auczl, orbhh and aevrx, and 60 for wjiin, kipws, vzixy
    /// and xynei. C# allows this, but a switch cannot list two such aliases as separate cases, and
    /// ToString on a shared value returns just one of its names. No member is zero.
    /// </summary>
    internal enum ybwnn : byte
    {
        zkwis = 1,
        zowez = 2,
        twoqe = 3,
        difsx = 4,
        slilz = 5,
        blhiu = 6,
        zunmu = 7,
        vuykj = 20,
        ydrwy = 21,
        auczl = 30,
        luayb = 31,
        orbhh = 30,
        ighka = 31,
        slzeg = 32,
        deoor = 33,
        btfai = 34,
        aevrx = 30,
        mqljc = 31,
        dbggr = 50,
        pprff = 51,
        otwki = 52,
        hnghh = 53,
        wjiin = 60,
        kipws = 60,
        vzixy = 60,
        qqdmd = 61,
        xynei = 60,
        dzsmk = 61,
        tbqmx = 63,
        pitsh = 64,
        flzdh = 65,
        qatkn = 66,
        goecx = 80,
        gygno = 81,
        yrdrm = 82,
        smpzt = 90,
        rhris = 91,
        oaszq = 92,
        ydbjv = 93,
        lijvs = 94,
        hrgpm = 95,
        nkhdv = 96,
        ulemm = 97,
        zobka = 98,
        zplci = 99,
        ctwpc = 100,
    }

    /// <summary>
    /// These const values are inlined at each place they are used. eisau holds the message text for
    /// a failed authentication tag check.
    /// </summary>
    internal static class ydezr
    {
        public const int ovehw = 8;
        public const int wwnnp = 16;
        public const int hwohr = 12;
        public const int wkbry = 16;
        public const string eisau = "Authentication tag check failed.";
    }

    /// <summary>
    /// Protocol identifier strings in the form used by TLS application-layer protocol negotiation,
    /// such as http/1.1 and h2. As constants, they are inlined where used.
    /// </summary>
    internal static class yosnd
    {
        public const string fvjuo = "http/0.9";
        public const string ztpsg = "http/1.0";
        public const string hraiy = "http/1.1";
        public const string ugdds = "spdy/1";
        public const string zltcg = "spdy/2";
        public const string peypa = "spdy/3";
        public const string nchkx = "stun.turn";
        public const string zqfpq = "stun.nat-discovery";
        public const string gklej = "h2";
        public const string kykuc = "h2c";
        public const string mxuxm = "webrtc";
        public const string jcfqe = "c-webrtc";
        public const string hotvb = "ftp";
        public const string hgxce = "imap";
        public const string gsvth = "pop3";
        public const string dlabe = "managesieve";
        public const string ijfko = "coap";
        public const string uvvsh = "xmpp-client";
        public const string egvmv = "xmpp-server";
    }
    /// <summary>
    /// Exposes one retrieval method for each of byte, bool, long, ulong, int, uint, short and
    /// ushort, plus methods returning byte arrays, strings, a string array and holxl&lt;byte&gt;.
    /// jrdfk is settable, while dlrra is read-only.
    /// </summary>
    internal interface yqgfp : System.IDisposable
    {
        int dlrra { get; }
        int jrdfk { get; set; }
        void mtljn(int p0);
        byte ihzvt();
        void zvbqt(byte[] p0, int p1, int p2);
        byte[] fchvu(int p0);
        holxl<byte> yvfzs(int p0);
        byte[] svybx();
        bool qjcwy();
        long ykius();
        System.UInt64 rvkqk();
        int obqvw();
        uint tzbby();
        short rnsoi();
        ushort xopel();
        byte[] ltvsr();
        string cjurk();
        string dmwvr();
        string[] kpmew();
        byte[] sxkkl();
        string iovse();
        holxl<byte> srvxm();
        holxl<byte> pbxus();
        holxl<byte> ghivj(holxl<byte> p0);
    }

    /// <summary>
    /// The indexer has no setter, so the contract only grants read access by int position. enwcm
    /// supplies an int alongside it.
    /// </summary>
    internal interface yvwoh<T0>
    {
        T0 this[int index] { get; }
        int enwcm { get; }
    }
    internal enum zaakl : byte
    {
        ulzen = 0,
        eankj = 1,
        vceoi = 2,
    }

    internal enum zbhni : int
    {
        iowos = 0,
        jxkuh = 1,
        xpapw = 2,
    }

    /// <summary>
    /// Takes a username and password and completes asynchronously with a bool.
    /// </summary>
    internal delegate System.Threading.Tasks.Task<bool> zbqyb(string username, string password);

    internal delegate System.Threading.Tasks.Task<int> zddha<T0>(System.ArraySegment<T0> segment);

    /// <summary>
    /// Includes a negative member, -1. No member is zero, so the default value is unnamed.
    /// </summary>
    internal enum zlabl : int
    {
        yrbzh = -1,
        empxo = 1,
        iguhr = 2,
    }

    internal enum zlbpw : byte
    {
        dfvwq = 0,
        szjwy = 1,
        dawxy = 2,
        riwni = 3,
        lqwlw = 4,
        jhhqr = 5,
        emyza = 6,
        tizas = 7,
        tmgrx = 8,
    }

    internal static class zltkf
    {
        internal const int iszuw = 15;
        internal const int sizso = 16;
    }

    internal enum zmnpu : int
    {
        thtpa = 0,
        wjeny = 1,
        aixfx = 2,
    }

    /// <summary>
    /// Pairs a method that takes a yqgfp with one that builds a yqgfp from a holxl&lt;byte&gt;. The
    /// produced object is IDisposable, so whoever receives it has an instance to release.
    /// </summary>
    internal interface zriid : System.IDisposable
    {
        void oguyq(yqgfp p0);
        yqgfp quept(holxl<byte> p0);
    }
    /// <summary>
    /// Combines two settable byte-array properties, a settable int, a KeySizes array and four
    /// ICryptoTransform factories. Two factories take a pair of byte arrays and two take none, and
    /// two void methods complete the contract.
    /// </summary>
    internal interface zzrux
    {
        byte[] bzsuu { get; set; }
        byte[] aayzu { get; set; }
        int pwjee { get; set; }
        System.Security.Cryptography.KeySizes[] gcbyf { get; }
        System.Security.Cryptography.ICryptoTransform pbphv();
        System.Security.Cryptography.ICryptoTransform xskmn(byte[] p0, byte[] p1);
        System.Security.Cryptography.ICryptoTransform beune();
        System.Security.Cryptography.ICryptoTransform pepus(byte[] p0, byte[] p1);
        void jzqkp();
        void ccvmr();
    }

    internal enum zzyit : int
    {
        rijqh = 0,
        fqfrc = 1,
        rfpzf = 2,
    }
}
