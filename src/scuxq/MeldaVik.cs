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
		T tfjxt<T>(object p0, string p1);

		void dftpx<T>(object p0, string p1, T p2);
	}

	interface affze
	{
		twipl jozmn
		{
			get;
		}

		void jmuaw(byte[] p0, int p1, int p2, iqioy p3);

		int cydxn(byte[] p0, int p1, int p2);

		int ssbyd();
	}

	interface aibuz
	{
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

	/// <summary>
	/// Symmetric cipher settings: the key, the IV and the key size in bits. bypwb lists the key
	/// sizes that are allowed. The overloads that take two byte arrays receive the key and IV
	/// directly instead of using the stored properties.
	/// </summary>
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

	interface akues : yagvv
	{
		edxph vtyjw();
	}

	enum akvzy
	{
		jjtao = 0,
		vtlev = 1,
		rwcfl = 2,
	}

	/// <summary>
	/// This is an asynchronous stream-like connection. ReceiveAsync and SendAsync report a byte
	/// count for the given segment. It must be released either through Dispose or through
	/// DisposeAsync.
	/// </summary>
	interface allcu : nzvts, esmny, IDisposable, dteho
	{
		Task tqcyn();

		/// <summary>
		/// Returns how many bytes were placed into the buffer segment.
		/// </summary>
		Task<int> ReceiveAsync(System.ArraySegment<byte> buffer);

		Task<int> SendAsync(System.ArraySegment<byte> buffer);

		Task ShutdownAsync();

		Task<lquyk<Rebex.Net.TlsVersion>> lnwkg();
	}

	interface aoaai : ujrri, bvlrw, IDisposable
	{
		void dbjwy(pxwfz p0);
	}

	/// <summary>
	/// Checks a username and password asynchronously. A result of false means the credentials are
	/// rejected.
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

	interface bbyuy
	{
		System.Collections.Generic.IEnumerable<wesvg> ewkek(System.Collections.Generic.IEnumerable<dfdss> p0);

		System.Collections.Generic.IEnumerable<TNode> nzadr<TNode>(System.Collections.Generic.IEnumerable<dfdss> p0) where TNode : class, wesvg;

		wesvg jemmt(dfdss p0);

		TNode cjmyk<TNode>(dfdss p0) where TNode : class, wesvg;

		bool jqumv(dfdss p0);

		bool yyjjg(wesvg p0);

		uokyv zcqle();
	}

	/// <summary>
	/// Logging with format strings and arguments in the String.Format style.
	/// </summary>
	interface bfvxe
	{
		void qebau(string p0, params object[] p1);

		void wnvuu(string p0, params object[] p1);

		void swqrv(object p0);

		void bizix(object p0);

		void ysmdz();
	}

	interface bgdns : IDisposable
	{
		int omzsx
		{
			get;
		}

		object mzspy
		{
			get;
			set;
		}

		object gxwdp
		{
			get;
		}

		System.Net.EndPoint sjacj
		{
			get;
		}

		string oajfc
		{
			get;
		}

		System.Net.EndPoint hbtsa
		{
			get;
		}

		Rebex.ILogWriter drate
		{
			get;
			set;
		}

		fkfsv[] msrpe();

		void yzlsq();

		void esrxd();

		event EventHandler<xieus<Exception>> ynwuy;

		vlbal cbraa
		{
			get;
		}

		DateTime hdfbz
		{
			get;
		}
	}

	interface bhyhb : IDisposable
	{
		void jzgcw(rgxro p0);

		rgxro fzday(xxntc<byte> p0);
	}

	interface bqytb
	{
		void ippve(lghzl p0, bool p1, int p2);

		bqytb fkwdh(lghzl p0, bool p1, int p2);

		void qqzxg(byte[] p0, int p1, int p2);

		void ibkmq();

		void wkmuz(gsbsl p0);
	}

	/// <summary>
	/// SSH algorithm names exactly as exchanged during negotiation. They are matched as plain
	/// strings, so any change in spelling or case stops the peer from recognising the algorithm.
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

		public const string ckujw = "ecdh-sha2-1.3.132.0.10";

		/// <summary>
		/// The same key exchange appears under both its older vendor-suffixed name and its standard
		/// name, so peers that know only one of them can still agree.
		/// </summary>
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

		/// <summary>
		/// "zlib" and "none" are compression names; "none" is the one every peer is expected to
		/// accept.
		/// </summary>
		public const string ofqrp = "zlib";

		public const string xrhsn = "none";

		/// <summary>
		/// These are not real algorithms but markers in the key-exchange list. They announce
		/// support for extension negotiation, "-c" from the client side and "-s" from the server
		/// side.
		/// </summary>
		public const string nwrbo = "ext-info-c";

		public const string spfcy = "ext-info-s";
	}

	interface brwsd<T0>
	{
		T0 this[int index]
		{
			get;
		}

		int rwrbp
		{
			get;
		}
	}

	interface bvlrw : IDisposable
	{
		wqfrm srsyf
		{
			get;
		}

		fuccb mxpzg();

		xxntc<byte> brjgu
		{
			get;
		}

		xxntc<byte> nprur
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
	/// Virtual file store. Most operations come in pairs, one taking a node (wesvg) and one taking
	/// a path-like value (dfdss), so the two forms of each operation should be kept consistent.
	/// </summary>
	interface csmfw : aepxh, ofqif, IDisposable, bbyuy
	{
		string ryyje
		{
			get;
		}

		fsyqd hrpvl
		{
			get;
		}

		object fgqaa
		{
			get;
			set;
		}

		wesvg wzmrl(wesvg p0, wesvg p1);

		wesvg fghcb(dfdss p0, wesvg p1);

		wesvg jlqnz(wesvg p0, string p1);

		wesvg iwpwv(dfdss p0, string p1);

		wesvg fjcfe(wesvg p0, wesvg p1);

		wesvg eavaz(wesvg p0, dfdss p1);

		wesvg gwewm(dfdss p0, wesvg p1);

		wesvg oyieb(wesvg p0, wesvg p1);

		wesvg rcbxw(dfdss p0, dfdss p1);

		wesvg eulwv(dfdss p0, wesvg p1);

		wesvg dbecr(wesvg p0, dfdss p1);

		wesvg wxouk(wesvg p0);

		wesvg pkkxm(dfdss p0);

		Rebex.IO.FileSystem.NodeContent jhdbb(dfdss p0, Rebex.IO.FileSystem.NodeContentParameters p1);

		Rebex.IO.FileSystem.NodeContent zaoio(wesvg p0, Rebex.IO.FileSystem.NodeContentParameters p1);

		wesvg avcwx(dfdss p0, Rebex.IO.FileSystem.NodeContent p1);

		wesvg ixyne(wesvg p0, Rebex.IO.FileSystem.NodeContent p1);

		wesvg cptws(wesvg p0, Rebex.IO.FileSystem.NodeAttributes p1);

		wesvg okmig(dfdss p0, Rebex.IO.FileSystem.NodeAttributes p1);

		long nxqeg(wesvg p0);

		long mhmpf(dfdss p0);

		Rebex.IO.FileSystem.NodeAttributes ntijj(wesvg p0);

		Rebex.IO.FileSystem.NodeAttributes oormy(dfdss p0);

		Rebex.IO.FileSystem.NodeTimeInfo ikaje(wesvg p0);

		Rebex.IO.FileSystem.NodeTimeInfo neozh(dfdss p0);

		wesvg gllcn(wesvg p0, Rebex.IO.FileSystem.NodeTimeInfo p1);

		wesvg tgqws(dfdss p0, Rebex.IO.FileSystem.NodeTimeInfo p1);

		/// <summary>
		/// By default all node types are enumerated. Pass a NodeType to restrict the result.
		/// </summary>
		System.Collections.Generic.IEnumerable<TNode> zkdqg<TNode>(wesvg p0, Rebex.IO.FileSystem.NodeType p1 = Rebex.IO.FileSystem.NodeType.All) where TNode : class, wesvg;

		System.Collections.Generic.IEnumerable<TNode> xrjbr<TNode>(dfdss p0, Rebex.IO.FileSystem.NodeType p1 = Rebex.IO.FileSystem.NodeType.All) where TNode : class, wesvg;

		dfdss wdaqa(wesvg p0);
	}

	struct ctvhq
	{
		public int xvblk;

		public int lqizq;

		public int dmhzp;

		public int tehgd;
	}

	/// <summary>
	/// There is no member for 0 or 2, so default(cvwxl) is not a named member.
	/// </summary>
	enum cvwxl : byte
	{
		unywj = 1,
		rdybl = 3,
		vgpvy = 4,
	}

	interface czuae : dteho
	{
		lrpoq hgxmp(kotaj p0, int p1, nwlmm p2, edfjt p3);
	}

	interface dagkl : IDisposable
	{
		xxntc<xfbgy> jsdpl(Rebex.Security.Certificates.CertificateChain p0, aksbe p1);

		xxntc<xfbgy> tfnrx(Rebex.Security.Certificates.CertificateChain p0);

		oemdi uwsrd(Rebex.Security.Certificates.Certificate p0, System.Collections.Generic.IEnumerable<urmud> p1, xxntc<byte> p2, udxiy p3);

		mzahw<Rebex.Security.Certificates.CertificateChain> clrah(xxntc<xfbgy> p0);

		bool omwox(Rebex.Security.Certificates.Certificate p0, xxntc<byte> p1, urmud p2, xxntc<byte> p3, udxiy p4);

		mzahw<Rebex.Security.Certificates.CertificateChain> fqnev(xxntc<Rebex.Security.Certificates.DistinguishedName> p0);

		mzahw<Rebex.Security.Certificates.CertificateChain> uuhsl(xxntc<Rebex.Security.Certificates.CertificateChain> p0, xxntc<urmud> p1, xxntc<urmud> p2);

		Rebex.Net.TlsCertificateAcceptance qwfhc(Rebex.Security.Certificates.CertificateChain p0, yrdrl p1);

		bool puuyy(urmud p0);

		bool pciuc(Rebex.Security.Certificates.CertificateChain p0, urmud p1);
	}

	interface dcbkq<T0>
	{
		void ohwrl(Action<System.ArraySegment<T0>> p0);
	}

	/// <summary>
	/// aerlm and ibmgh share the value 9, so they are aliases. Converting 9 back to a name, for
	/// example in ToString or logging, cannot tell them apart, and neither can a switch, which
	/// allows only one case for 9.
	/// </summary>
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

	interface ditiu : IDisposable
	{
		zttfb xquqt
		{
			get;
		}

		Rebex.Security.Cryptography.HashingAlgorithmId nnlme
		{
			get;
		}

		tmcjc twiqw
		{
			get;
		}

		void bnxfj(xxntc<byte> p0);

		zttfb izgwr
		{
			get;
		}

		ditiu bfsqw();
	}

	/// <summary>
	/// Each value carries 3 in its high byte: 769 = 0x0301 up to 772 = 0x0304, and 0 is the unset
	/// value. The ushort base keeps each value at two bytes.
	/// </summary>
	enum dkubz : ushort
	{
		fhrvc = 0,
		kdcrt = 769,
		pdtes = 770,
		tnjbz = 771,
		nwvmb = 772,
	}

	/// <summary>
	/// The value is cast directly to SshOptions, so it combines with other SshOptions flags like
	/// any member.
	/// </summary>
	static class dlrrf
	{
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
	/// The single bits run from 1 to 1024, plus 32768. The remaining members are combinations:
	/// felbn = 33 = 32|1, bpxuu = 65 = 64|1, rhycx = 97 = 64|32|1, zdyoa = 193 = 128|64|1 and libwc
	/// = 1052 = 1024|16|8|4. Changing a single bit changes every combination built from it.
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
		bdqyq = 32768,
		felbn = 33,
		bpxuu = 65,
		rhycx = 97,
		zdyoa = 193,
		libwc = 1052,
	}

	/// <summary>
	/// qdpvj works on a source buffer with an offset and a count, writes into a destination buffer
	/// at an offset, and returns an int count. Inputs are expected in whole multiples of
	/// InputBlockSize.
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

	/// <summary>
	/// Asynchronous counterpart to Dispose for types whose cleanup involves awaited I/O.
	/// </summary>
	interface dteho
	{
		Task DisposeAsync();
	}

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

	interface efkux
	{
		Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier zpzcn
		{
			get;
		}

		byte[] cvqzy(byte[] p0);
	}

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

	interface eqguh
	{
		lquyk<ujdok> emegr(xxntc<byte> p0, vbbys p1, mzahw<pvrwv> p2, caesm p3);

		lquyk<ujdok> bhizh(xxntc<byte> p0, vbbys p1, dkubz p2, mzahw<pvrwv> p3, caesm p4);
	}

	interface esmny
	{
		Rebex.Security.Authentication.ChannelBinding okcfw(ranuu p0);

		bool ywswv(ranuu p0);

		Rebex.Security.Authentication.ChannelBinding GetChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);

		bool HasChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);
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

	interface ezeoy : mcbkw
	{
		guqnv ostrl
		{
			get;
		}

		etife<int> gezxj
		{
			get;
		}

		Task flqsh();

		void vbjpa();

		vlvgy cbfaz();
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

	interface fkfsv : piyih
	{
		string ysscc
		{
			get;
		}

		DateTime pemib
		{
			get;
		}

		long klydb
		{
			get;
		}

		long rshmt
		{
			get;
		}

		sovoj wxgda
		{
			get;
		}
	}

	enum flnpb : int
	{
		vrbjo = 0,
		izlnw = 2,
		ahhgc = 4,
	}

	interface fltlv
	{
		void faiym(fuccb p0);
	}

	interface fluts
	{
		baose mlskc();

		baose ofqbk(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo p0);

		baose pqiiw(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo p0);
	}

	interface fwfmy
	{
		string[] eioqt(string p0);

		Rebex.Security.Cryptography.HashingAlgorithm rxtxx(string p0);

		bool lpjve(int p0, out Rebex.Security.Cryptography.DiffieHellmanParameters p1);

		int[] kdcwc();

		string[] bmiht();

		pbqne cvgwb(string p0);

		string[] ufore();

		krphr bcgle(string p0, bool p1);

		string[] ajtza(string p0);

		khtzo bduow(string p0);

		string[] gwwsf();

		Nullable<int> ghulc(string p0);

		string[] evzup();
	}

	enum gcxoz : byte
	{
		kqfvy = 0,
		lurdu = 1,
		iolvw = 2,
	}

	/// <summary>
	/// Two adjacent small limits, 15 and 16, kept together.
	/// </summary>
	static class gfalu
	{
		internal const int vnqgr = 15;

		internal const int enqoy = 16;
	}

	/// <summary>
	/// idzic returns the setting stored under the given key, or the supplied default when there is
	/// none.
	/// </summary>
	interface ghsaz
	{
		T idzic<T>(eyomh p0, T p1);

		int mlcxo
		{
			get;
		}

		int btssy
		{
			get;
		}

		int jmqnq
		{
			get;
		}

		int xyhrb
		{
			get;
		}

		int baynv
		{
			get;
		}

		bool dxfhm
		{
			get;
		}

		mfxfp ritrk();

		string rsnvz();

		object owtyi
		{
			get;
		}

		string oplmt
		{
			get;
		}

		bool jrxjn(haopl p0, bfvxe p1, string p2, gqaum p3, out int p4, out xflju p5);

		System.Text.Encoding wloyy();

		void hciyl(piyih p0, Exception p1);

		void mwgwc(Rebex.LogLevel p0, string p1, params object[] p2);
	}

	/// <summary>
	/// Resolves a target endpoint asynchronously for an outgoing connection.
	/// </summary>
	delegate Task<iqhkw> gmcmj(System.Net.EndPoint targetEndPoint);

	interface gnwib
	{
		Rebex.Security.Cryptography.Pkcs.PublicKeyInfo zrqxn(byte[] p0);

		byte[] dbrap(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo p0);
	}

	interface gszdx
	{
		xxntc<byte> gmomj(bsuhc p0);
	}

	enum gtiho : byte
	{
		gjvzv = 0,
		dbcdi = 1,
	}

	interface gulnk
	{
		mzahw<tluhm> ceuyc
		{
			get;
			set;
		}

		mzahw<Rebex.Net.TlsCipher> rhcjo
		{
			get;
			set;
		}

		gawjv<qlhqx> rxudq
		{
			get;
		}

		bool lzotl
		{
			get;
		}

		string mcxgs
		{
			get;
			set;
		}

		xxntc<byte> ryubo
		{
			get;
			set;
		}

		bool imgue();

		bool elocv();
	}

	enum guqnv : int
	{
		lghfa = 0,
		cyabq = 1,
		uuaia = 2,
	}

	interface gvxfn
	{
		void bwulu(tkvkq p0);
	}

	interface haopl
	{
		string kgzar
		{
			get;
		}

		ghsaz opjtt
		{
			get;
		}

		piyih huozh
		{
			get;
		}

		mfxfp mtnky
		{
			get;
		}

		string puukk
		{
			get;
			set;
		}

		System.Collections.Generic.Dictionary<string, string> ughbz
		{
			get;
		}

		bool cntbr
		{
			get;
		}

		eepyv thoek
		{
			get;
		}

		int joqcb(xflju p0);

		bool hamvz(string p0);

		System.IO.Stream ovden();

		System.IO.Stream oeqoh();

		System.IO.Stream ulqim();
	}

	interface hetwc : viuhf, IDisposable
	{
		vjfdb fxehr(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1, hojdz p2);

		vjfdb fbtxd(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1);

		pvrwv sulsm(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1, hojdz p2);

		pvrwv ferum(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1);
	}

	enum hlfjk : int
	{
		cltpb = 0,
		qqehl = 1,
		batij = 2,
	}

	/// <summary>
	/// Implementations are notified after deserialization through IDeserializationCallback.
	/// </summary>
	interface honfg : System.Runtime.Serialization.IDeserializationCallback
	{
		dxsxc eaxdy
		{
			get;
		}

		void rfwtq(dxsxc p0);

		void yrmaa(dxsxc p0);
	}

	interface hpklb : IDisposable
	{
		kdhpj oqglk(int p0, nwlmm p1);

		kdhpj jgzoo(int p0, nwlmm p1);

		kdhpj hyxpl(int p0, gkmyj p1, nwlmm p2);

		kdhpj ztyxi(int p0, gkmyj p1, nwlmm p2);

		kdhpj bidti(kdhpj p0, vdstc p1);

		kdhpj lwvvf(kdhpj p0, vdstc p1, gkmyj p2);
	}

	interface hpzel
	{
		guzjf<TMessage> xtent<TMessage>(xxntc<byte> p0) where TMessage : bsuhc;

		guzjf<bsuhc> rdxyq(xxntc<byte> p0);

		guzjf<bsuhc> uhjix(xxntc<byte> p0, plasu p1);

		guzjf<bsuhc> yufqi(rgxro p0, plasu p1);

		guzjf<TMessage> isags<TMessage>(rgxro p0, plasu p1) where TMessage : bsuhc;

		guzjf<bsuhc> fkfxt(xxntc<byte> p0);

		guzjf<bsuhc> ykjch(rgxro p0);

		bsuhc yyzlq(rgxro p0, plasu p1);
	}

	interface hrqle
	{
		xflju okqvv(haopl p0, string p1, gqaum p2);
	}

	interface httkg
	{
		Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo bvhof(fuccb p0, string p1);

		ccjkk vlwuf(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo p0);
	}

	/// <summary>
	/// These members are wide int codes, with sbbpr = 0 as the unset value. Keep the int base so
	/// the large values stay representable.
	/// </summary>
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

	interface hzbhr
	{
		vwxdq eddub
		{
			get;
		}
	}

	interface ibknl
	{
		bool nlieh();

		bool wltjp(Rebex.Net.SshPublicKey p0);

		okpxz fqdde();

		vieuu zsnpv(Rebex.Net.SshPublicKey p0, byte[] p1, byte[] p2, string p3);

		vieuu taday(string p0);

		vozbp azssh();

		bool mkebt(string p0, string p1);

		string[] ytugx();
	}

	/// <summary>
	/// Single bits run from 1 to 4096. hpgdl is int.MaxValue, with every bit set except the sign
	/// bit, so it covers all the single bits at once.
	/// </summary>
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
		hpgdl = 2147483647,
	}

	interface imykp
	{
		bool gqxqt(vdstc p0, vdstc p1, wqctf p2);

		bool ohliq(kdhpj p0, kdhpj p1, wqctf p2);

		bool kauwh(kdhpj p0, kdhpj p1, bsuhc p2);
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
	/// cdtge = 3 includes bit 2, which has no member of its own, and aqroe = 5 = 4|1 includes bit
	/// 4, which also has none. Testing with HasFlag(cdtge) therefore requires both bit 1 and bit 2
	/// to be set.
	/// </summary>
	[Flags]
	enum iqioy : int
	{
		/// <summary>
		/// Zero means no flags. HasFlag(suazx) is true for every value, so test for it with
		/// equality instead.
		/// </summary>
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

	interface jmgda : yshoa, bvlrw, IDisposable
	{
		void swnug(vlgqa p0);
	}

	enum jnayc : int
	{
		kchks = 0,
		qijyz = 1,
		wxoks = 2,
	}

	/// <summary>
	/// These modes are produced by casting numbers directly to SshChannelExtendedDataMode, so the
	/// enum type accepts them even where it has no named member for the number.
	/// </summary>
	static class jqtsn
	{
		public const Rebex.Net.SshChannelExtendedDataMode svaem = (Rebex.Net.SshChannelExtendedDataMode)2;

		public const Rebex.Net.SshChannelExtendedDataMode czavt = (Rebex.Net.SshChannelExtendedDataMode)42;
	}

	interface jurau : IDisposable
	{
		qlhqx kncur(yvhfk p0, ajftm p1, bjwft p2);

		qcgbq<ahwot> uridp(qcgbq<qlhqx> p0, xxntc<byte> p1, nbfdi p2);
	}

	/// <summary>
	/// Receives the log, the id of the session object and the exception. The bool result is
	/// returned to the caller that raised the error.
	/// </summary>
	delegate bool jvzqs(nwlmm log, int sessionObjectId, Exception error);

	struct jzywk
	{
		public string tzppl;

		public bool zsysk;
	}

	interface kajkn : aepxh
	{
		wesvg talxp<T>(wesvg p0, string p1, T p2);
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

	interface kdhpj : IDisposable
	{
		udxiy uxwqw
		{
			get;
		}

		vdstc aezir
		{
			get;
		}

		long wpkbw
		{
			get;
		}

		System.Collections.Generic.IEnumerable<kdhpj> oowjs
		{
			get;
		}

		mzahw<kdhpj> damvm
		{
			get;
		}

		System.Collections.Generic.IEnumerable<bsuhc> smbdk
		{
			get;
		}

		mzahw<ajftm> pfljo
		{
			get;
		}

		lquyk<gsyik> idczs(llpos p0);

		lquyk<gsyik> nsygv(tfspy p0);

		lquyk<gsyik> gmjnl(nwgyb p0);

		lquyk<gsyik> ohwnt(ygzsr p0);

		lquyk<gsyik> dpoqj(dyggc p0);

		lquyk<gsyik> uwptb(jrjoe p0);

		lquyk<gsyik> nftdv(uancu p0);

		lquyk<gsyik> yskms(exhfa p0);

		lquyk<gsyik> cstpu(kybwi p0);

		lquyk<gsyik> odhoe(ziogb p0);

		lquyk<gsyik> hmwai(dmmmi p0);

		lquyk<gsyik> ipxuh(vamaz p0);

		lquyk<gsyik> trhwd(otcek p0);

		lquyk<gsyik> ulwlr(nlkmd p0);

		lquyk<gsyik> natpi(icekj p0);

		lquyk<gsyik> jedob(ddxjb p0);

		mzahw<ajftm> zpdux(Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType p0);

		mzahw<ajftm> ssztq(Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType p0);

		void ojbbx();
	}

	interface kedfu
	{
		TInterface mfwdr<TInterface>() where TInterface : class;
	}

	/// <summary>
	/// The values are two-byte codes, for example 1025 = 0x0401 and 513 = 0x0201. The ushort base
	/// must stay so they fit.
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
