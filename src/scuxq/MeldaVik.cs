/*
 * Declares shared contracts, enums and constant tables for an SSH layer built on Rebex networking
 * and security types. Nearly all of it holds no logic: interfaces fix the member shapes other
 * classes implement, enums name numeric codes, and static classes hold constants. The compiler
 * copies each const into every place that uses it, so changing one requires rebuilding those
 * callers. Several enums use narrow underlying types, gaps or flag combinations, so their numeric
 * values matter, not just their names.
 */
using System;
using System.Threading.Tasks;

namespace scuxq
{
	enum acgwm
	{
		imshz = 0,
		xfftd = 1,
		acsfp = 2,
		imkyf = 3,
		ejmzj = 4,
		xmuhi = 5,
		crfma = 6,
		pczcg = 7,
		sgliy = 8,
		wijjk = 9,
		soljf = 10,
		zpzvh = 11,
		yxlzu = 12,
		dbked = 13,
		walqy = 14,
		lbhtl = 15,
	}

	interface aepxh
	{
		/// <summary>
		/// Generic read by an object plus a string key; T is chosen by the caller, so a mismatch
		/// with the stored value's type is up to the implementer to handle.
		/// </summary>
		T tfjxt<T>(object p0, string p1);

		void dftpx<T>(object p0, string p1, T p2);
	}

	interface aibuz
	{
		/// <summary>
		/// Takes a byte array, a string and a flag and returns a new byte array; together with the
		/// host-key algorithm, certificate and fingerprint properties below it describes one key
		/// used on an SSH connection.
		/// </summary>
		byte[] vlnrf(byte[] p0, string p1, bool p2);

		byte[] gjwbl();

		Rebex.Net.SshHostKeyAlgorithm odosm
		{
			get;
		}

		int vxxec
		{
			get;
		}

		Rebex.Security.Certificates.Certificate elwbh
		{
			get;
		}

		Rebex.Net.SshFingerprint bvjbp
		{
			get;
		}

		byte[] ugiwv(string p0);

		bool toxfv
		{
			get;
		}
	}

	interface ajudu
	{
		byte[] xnvsy
		{
			get;
			set;
		}

		byte[] szbgc
		{
			get;
			set;
		}

		int luvgs
		{
			get;
			set;
		}

		System.Security.Cryptography.KeySizes[] bypwb
		{
			get;
		}

		/// <summary>
		/// The parameterless pair and the pair taking two byte arrays mirror the usual factory
		/// pattern for ICryptoTransform, where the arrays are supplied explicitly instead of read
		/// from the key and IV-like properties above.
		/// </summary>
		System.Security.Cryptography.ICryptoTransform ifijz();

		System.Security.Cryptography.ICryptoTransform rjdmq(byte[] p0, byte[] p1);

		System.Security.Cryptography.ICryptoTransform bgony();

		System.Security.Cryptography.ICryptoTransform vslcr(byte[] p0, byte[] p1);

		void dftqi();

		void iaapl();
	}

	enum aksbe
	{
		jqfxb = 0,
		tbjjf = 1,
		uovfs = 2,
		pryep = 3,
	}

	enum akvzy
	{
		jjtao = 0,
		vtlev = 1,
		rwcfl = 2,
	}

	/// <summary>
	/// Asynchronous check of a username and password; callers await the bool rather than blocking a
	/// thread.
	/// </summary>
	delegate Task<bool> apuam(string username, string password);

	enum armlx
	{
		bwizc = 0,
		dlxxr = 1,
		lojth = 2,
		rgxje = 3,
	}

	interface asdwu
	{
		void arlkf(Action p0);
	}

	interface avtqy
	{
		ulong ilwph
		{
			get;
		}
	}

	enum aytuk
	{
		dqeio = 0,
		gwpxi = 1,
		kcbht = 2,
	}

	interface baose
	{
		string aeusi
		{
			get;
		}

		Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId sgala
		{
			get;
		}

		int KeySize
		{
			get;
		}
	}

	enum bbdff
	{
		bqfky = 0,
		evkvq = 1,
		kysxi = 2,
		dcvwo = 3,
	}

	interface bfvxe
	{
		void qebau(string p0, params object[] p1);

		void wnvuu(string p0, params object[] p1);

		void swqrv(object p0);

		void bizix(object p0);

		void ysmdz();
	}

	/// <summary>
	/// Exact SSH algorithm identifiers as they appear in negotiation name-lists; matching is by
	/// exact string, so case and the suffix after "@" must not change.
	/// </summary>
	static class brcuv
	{
		public const string jkzmc = "diffie-hellman-group1-sha1";

		public const string sgqtc = "diffie-hellman-group14-sha1";

		public const string kvoeh = "diffie-hellman-group14-sha256";

		public const string gqbuz = "diffie-hellman-group15-sha512";

		public const string qjfic = "diffie-hellman-group16-sha512";

		public const string muyyg = "diffie-hellman-group17-sha512";

		public const string zqwur = "diffie-hellman-group18-sha512";

		public const string rvywr = "diffie-hellman-group-exchange-sha1";

		public const string elxfl = "diffie-hellman-group-exchange-sha256";

		public const string qapwz = "ecdh-sha2-nistp256";

		public const string eahze = "ecdh-sha2-nistp384";

		public const string rnekv = "ecdh-sha2-nistp521";

		/// <summary>
		/// Names a curve by its object identifier instead of a NIST name, so it is compared as a
		/// literal string like the rest.
		/// </summary>
		public const string ckujw = "ecdh-sha2-1.3.132.0.10";

		public const string pzoqv = "curve25519-sha256@libssh.org";

		public const string ahpyv = "curve25519-sha256";

		public const string bfgii = "ssh-rsa";

		public const string zkcuj = "ssh-dss";

		public const string tlzxl = "rsa-sha2-256";

		public const string rwlvq = "rsa-sha2-512";

		public const string phzwq = "ssh-rsa-sha256@ssh.com";

		public const string guvuj = "ssh-rsa-sha384@ssh.com";

		public const string sttmj = "ssh-rsa-sha512@ssh.com";

		public const string dmxxe = "ssh-ed25519";

		public const string ufwfv = "ecdsa-sha2-nistp256";

		public const string wrqlv = "ecdsa-sha2-nistp384";

		public const string bgibu = "ecdsa-sha2-nistp521";

		public const string ciogf = "ecdsa-sha2-1.3.132.0.10";

		public const string rcrmn = "x509v3-ecdsa-sha2-nistp256";

		public const string ixilq = "x509v3-ecdsa-sha2-nistp384";

		public const string ioqbq = "x509v3-ecdsa-sha2-nistp521";

		public const string bxjox = "x509v3-rsa2048-sha256";

		public const string felwa = "x509v3-sign-rsa-sha256@ssh.com";

		public const string krfxq = "x509v3-sign-rsa";

		public const string wgtmp = "x509v3-sign-dss";

		public const string lsznu = "aes256-gcm@openssh.com";

		public const string gjjjc = "aes128-gcm@openssh.com";

		public const string ojdwp = "chacha20-poly1305@openssh.com";

		public const string ofqrp = "zlib";

		public const string xrhsn = "none";

		/// <summary>
		/// The two ext-info names are the client-side and server-side extension-negotiation
		/// markers; each side advertises its own one in the key-exchange list.
		/// </summary>
		public const string nwrbo = "ext-info-c";

		public const string spfcy = "ext-info-s";
	}

	interface brwsd<T0>
	{
		/// <summary>
		/// Read-only indexed view plus a count, letting callers walk items without access to the
		/// backing collection.
		/// </summary>
		T0 this[int index]
		{
			get;
		}

		int rwrbp
		{
			get;
		}
	}

	interface caesm : jhgwu
	{
		ulong lssas();
	}

	enum ceuci
	{
		ipout = 0,
		iqqtw = 1,
	}

	enum cflem
	{
		wlzam = 0,
		rfdvx = 1,
		iqcvq = 2,
		hxvaf = 3,
		rhjmt = 4,
	}

	interface cjsqq
	{
		bool qbkyo
		{
			get;
		}
	}

	enum cqrka : byte
	{
		yvtkp = 0,
		mhctn = 1,
		gkyak = 2,
	}

	/// <summary>
	/// Mutable struct of four ints; assignment copies all four, so changing a copy leaves the
	/// original unchanged.
	/// </summary>
	struct ctvhq
	{
		public int xvblk;

		public int lqizq;

		public int dmhzp;

		public int tehgd;
	}

	/// <summary>
	/// No member is 0, so default(cvwxl) and a zeroed field hold a value that matches none of the
	/// names; storage is one byte.
	/// </summary>
	enum cvwxl : byte
	{
		unywj = 1,
		rdybl = 3,
		vgpvy = 4,
	}

	interface dcbkq<T0>
	{
		void ohwrl(Action<System.ArraySegment<T0>> p0);
	}

	enum deqlr : uint
	{
		yipxv = 0u,
		iterv = 1u,
		rdgkm = 2u,
		saybd = 3u,
		vgktc = 4u,
		sxvet = 5u,
		aitct = 6u,
		faydl = 7u,
		wzakz = 8u,
		aerlm = 9u,
		/// <summary>
		/// aerlm and ibmgh share the value 9, so they compare equal and converting 9 back to text
		/// may yield either name.
		/// </summary>
		ibmgh = 9u,
		yvklo = 10u,
		chwip = 11u,
		feyiy = 12u,
		upyks = 13u,
		hcmin = 14u,
	}

	enum dhyue : byte
	{
		xvcgb = 0,
		kbhnf = 1,
		ndulr = 2,
		sxskx = 3,
		itvdi = 4,
		itgka = 5,
		kdtef = 6,
		newuf = 7,
		byugu = 8,
	}

	enum dkubz : ushort
	{
		fhrvc = 0,
		kdcrt = 769,
		pdtes = 770,
		tnjbz = 771,
		nwvmb = 772,
	}

	static class dlrrf
	{
		/// <summary>
		/// A raw number typed as SshOptions; being const it is inlined wherever used.
		/// </summary>
		public const Rebex.Net.SshOptions qbyih = (Rebex.Net.SshOptions)2097152;
	}

	enum dmzdn : ushort
	{
		gfueq = 0,
		ljjef = 1,
		vdwde = 5,
		vpbzu = 10,
		mhgie = 13,
		dyxkm = 14,
		hewbk = 15,
		wchbe = 16,
		eonbl = 18,
		keyzo = 19,
		mxpov = 20,
		clvun = 21,
		eanlu = 41,
		lazgb = 42,
		wxgjs = 43,
		zufua = 44,
		mjuuw = 45,
		nubao = 47,
		xxsqv = 48,
		bpncx = 49,
		teoqc = 50,
		zlwzy = 51,
	}

	/// <summary>
	/// Composite members combine single bits: felbn 33 is 32 | 1 (mbjvv and cnupv), rhycx 97 is 64
	/// | 32 | 1, zdyoa 193 is 128 | 64 | 1, and libwc 1052 is 1024 | 16 | 8 | 4 (afvtq, uqapd,
	/// btewv, kuwjt).
	/// </summary>
	[Flags]
	enum dovmb : int
	{
		cnupv = 1,
		owqlf = 2,
		kuwjt = 4,
		btewv = 8,
		uqapd = 16,
		mbjvv = 32,
		lxsdc = 64,
		ozmfy = 128,
		xxfza = 256,
		lqaxj = 512,
		afvtq = 1024,
		/// <summary>
		/// Jumps from 1024 to 32768, leaving bits 2048 through 16384 unnamed.
		/// </summary>
		bdqyq = 32768,
		felbn = 33,
		bpxuu = 65,
		rhycx = 97,
		zdyoa = 193,
		libwc = 1052,
	}

	/// <summary>
	/// Implementations hold resources released through Dispose, so callers should wrap use in
	/// using.
	/// </summary>
	interface dqnyc : IDisposable
	{
		int InputBlockSize
		{
			get;
		}

		void haeof(byte[] p0);

		void fwuwr(byte[] p0);

		int qdpvj(byte[] p0, int p1, int p2, byte[] p3, int p4);
	}

	enum drrdm : byte
	{
		jkzdt = 1,
		qgehd = 2,
		zczcv = 3,
	}

	interface dteho
	{
		/// <summary>
		/// Returns Task rather than ValueTask, so this is its own contract and is not picked up by
		/// await using.
		/// </summary>
		Task DisposeAsync();
	}

	/// <summary>
	/// Values start at 23, so default(dwqbc) is 0 and is not one of the named members.
	/// </summary>
	enum dwqbc : int
	{
		vgiyv = 23,
		jnziw = 24,
		fvvku = 25,
		fnmnq = 26,
		hjnie = 27,
		gwujf = 28,
		kdiqo = 29,
	}

	interface dyked
	{
		int frjsk
		{
			get;
		}

		void njovo(byte[] p0, int p1, byte[] p2, int p3);

		void luqjo(byte[] p0, int p1, byte[] p2, int p3);
	}

	static class dytgu
	{
		public const Rebex.Security.Cryptography.HashingAlgorithmId vpkib = (Rebex.Security.Cryptography.HashingAlgorithmId)9;
	}

	enum dzvuh : int
	{
		rnycg = 0,
		wrjbu = 1,
		vgyop = 2,
	}

	enum eamcx : int
	{
		dicbh = 0,
		ltkbk = 1,
		buwcx = 2,
	}

	enum ecrol : byte
	{
		zrjoo = 0,
		aultz = 1,
		hcdij = 2,
	}

	interface eebsi : avtqy
	{
		ulong dvmzy();
	}

	/// <summary>
	/// hornn is the zero member, so it means no flags; testing it with HasFlag always returns true.
	/// </summary>
	[Flags]
	enum emuzh : int
	{
		hornn = 0,
		sumdy = 1,
	}

	interface encym
	{
		bool rtqsq();

		Rebex.Net.ISocket Socket
		{
			get;
		}
	}

	enum eyomh : int
	{
		khmhj = 1,
		dlstk = 2,
		rlioy = 3,
		yutew = 4,
		seuoc = 5,
		eqmyb = 6,
		vryvh = 7,
	}

	interface ezzsk
	{
		object ntpyp(string p0);

		void pspxd(string p0, object p1);
	}

	enum fhqzz : int
	{
		tcooj = 1,
		unybl = 2,
		oeobh = 3,
		jobes = 4,
		udsyn = 6,
		qmcdr = 7,
		onbio = 8,
		ocgjb = 9,
		kvuiw = 10,
		vmdoj = 11,
		cixtr = 14,
		vcjom = 15,
		dsihi = 16,
	}

	enum fiyyc : int
	{
		yfwsv = 0,
		ildsw = 1,
		hudgp = 2,
	}

	enum flnpb : int
	{
		vrbjo = 0,
		izlnw = 2,
		ahhgc = 4,
	}

	enum gcxoz : byte
	{
		kqfvy = 0,
		lurdu = 1,
		iolvw = 2,
	}

	static class gfalu
	{
		internal const int vnqgr = 15;

		internal const int enqoy = 16;
	}

	enum gtiho : byte
	{
		gjvzv = 0,
		dbcdi = 1,
	}

	enum guqnv : int
	{
		lghfa = 0,
		cyabq = 1,
		uuaia = 2,
	}

	enum hlfjk : int
	{
		/// <summary>
		/// As with several other enums here, 0 is named, so a default-initialised field reads as
		/// cltpb.
		/// </summary>
		cltpb = 0,
		qqehl = 1,
		batij = 2,
	}

	enum hvtqr
	{
		sbbpr = 0,
		ibakz = 1162040064,
		phcdc = 1162038016,
		iaboj = 1162036304,
		tvekj = 1162036310,
		oudjp = 1162038096,
		pjwox = 1162038102,
		vosep = 1162036224,
		ejxrd = 4539211,
	}

	enum hwgpa : byte
	{
		ranqj = 0,
		mxywd = 1,
		ndwfr = 2,
		satrm = 11,
		rynlm = 12,
		bupxk = 13,
		yrfoe = 14,
		qnzjw = 15,
		hrixg = 16,
		idmjo = 20,
	}

	enum idnrk : int
	{
		ezxby = 1,
		vlxff = 2,
		jjbpt = 4,
		trrrv = 8,
		wswdn = 16,
		sunes = 32,
		zhsnr = 64,
		ifoni = 128,
		oxqvv = 256,
		nbpyx = 512,
		yravn = 1024,
		gzzck = 2048,
		yufkz = 4096,
		enbal = 15728816,
		xszhk = 251658296,
		/// <summary>
		/// hpgdl equals int.MaxValue, so all 31 non-sign bits are set.
		/// </summary>
		hpgdl = 2147483647,
	}

	enum ipxzi : int
	{
		psvkb = 1,
		imuqs = 2,
		vpach = 3,
		loesa = 4,
		qcchg = 5,
		qkeib = 6,
		mmslm = 7,
		qahwh = 8,
		xvcht = 9,
		bfuvp = 10,
		isiln = 11,
		qdwtd = 12,
		cyiio = 13,
		dgeuq = 14,
		xiukb = 15,
	}

	/// <summary>
	/// cdtge 3 is vgcrr plus an unnamed bit 2, and aqroe 5 is vgcrr plus an unnamed bit 4, so both
	/// include vgcrr.
	/// </summary>
	[Flags]
	enum iqioy : int
	{
		suazx = 0,
		vgcrr = 1,
		cdtge = 3,
		aqroe = 5,
	}

	interface isvqv
	{
		byte[] sgtaq();
	}

	enum itwkz : byte
	{
		pbvfn = 20,
		pylxw = 21,
		hormk = 22,
		zbosb = 23,
	}

	interface jhgwu
	{
		ulong rbwhr
		{
			get;
		}
	}

	enum jnayc : int
	{
		kchks = 0,
		qijyz = 1,
		wxoks = 2,
	}

	/// <summary>
	/// Raw numbers cast to SshChannelExtendedDataMode; a cast accepts any int, so they need not
	/// match a declared member of that enum.
	/// </summary>
	static class jqtsn
	{
		public const Rebex.Net.SshChannelExtendedDataMode svaem = (Rebex.Net.SshChannelExtendedDataMode)2;

		public const Rebex.Net.SshChannelExtendedDataMode czavt = (Rebex.Net.SshChannelExtendedDataMode)42;
	}

	struct jzywk
	{
		public string tzppl;

		public bool zsysk;
	}

	enum kbdhr : int
	{
		ckpbp = 0,
		hhvqb = 1,
		mteya = 2,
	}

	enum kbhtq : int
	{
		ioutt = 0,
		wvxtk = 1,
		uggku = 2,
	}

	enum kboms : int
	{
		sghyx = 0,
		fccne = 1,
	}

	interface kedfu
	{
		/// <summary>
		/// The class constraint lets an implementation return null when it has nothing of the
		/// requested interface type.
		/// </summary>
		TInterface mfwdr<TInterface>() where TInterface : class;
	}

	/// <summary>
	/// Stored as ushort, so every value must fit in 0 to 65535; diaba 0 is the default.
	/// </summary>
	enum knmpm : ushort
	{
		diaba = 0,
		whpif = 1025,
		lodim = 1281,
		byvof = 1537,
		lmlna = 1027,
		qnwqe = 1283,
		evqbj = 1539,
		rprwc = 2055,
		wisfv = 2056,
		udlbx = 513,
		vwkqh = 515,
		gvupg = 514,
	}
}
