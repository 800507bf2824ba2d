using System;
using System.Threading.Tasks;

namespace scuxq
{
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

	interface akues : yagvv
	{
		edxph vtyjw();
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

	interface bbyuy
	{
		System.Collections.Generic.IEnumerable<wesvg> ewkek(System.Collections.Generic.IEnumerable<dfdss> p0);

		/// <summary>
		/// Typed counterpart of ewkek; TNode must be a reference type implementing wesvg.
		/// </summary>
		System.Collections.Generic.IEnumerable<TNode> nzadr<TNode>(System.Collections.Generic.IEnumerable<dfdss> p0) where TNode : class, wesvg;

		wesvg jemmt(dfdss p0);

		/// <summary>
		/// Typed counterpart of jemmt, under the same constraint.
		/// </summary>
		TNode cjmyk<TNode>(dfdss p0) where TNode : class, wesvg;

		bool jqumv(dfdss p0);

		bool yyjjg(wesvg p0);

		uokyv zcqle();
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

		/// <summary>
		/// Handlers added to ynwuy are held by the implementer, so a subscriber stays reachable
		/// until it removes its handler.
		/// </summary>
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

	/// <summary>
	/// Same member shapes as jalleza.wqteh: fkwdh takes the arguments of ippve and returns a bqytb.
	/// </summary>
	interface bqytb
	{
		void ippve(lghzl p0, bool p1, int p2);

		bqytb fkwdh(lghzl p0, bool p1, int p2);

		void qqzxg(byte[] p0, int p1, int p2);

		void ibkmq();

		void wkmuz(gsbsl p0);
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

		/// <summary>
		/// oyieb, rcbxw, eulwv and dbecr cover every mix of node and dfdss for their two arguments,
		/// so a change to one applies to all four.
		/// </summary>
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

		/// <summary>
		/// Keep this default equal to the one on zkdqg. C# compiles defaults into each call site,
		/// so a change reaches only callers rebuilt after it.
		/// </summary>
		System.Collections.Generic.IEnumerable<TNode> xrjbr<TNode>(dfdss p0, Rebex.IO.FileSystem.NodeType p1 = Rebex.IO.FileSystem.NodeType.All) where TNode : class, wesvg;

		dfdss wdaqa(wesvg p0);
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

	/// <summary>
	/// Same member shapes as jalleza.wdfra, with xxntc&lt;byte&gt; in place of holxl&lt;byte&gt;.
	/// bfsqw returns another ditiu, which needs its own Dispose call.
	/// </summary>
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

	interface efkux
	{
		Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier zpzcn
		{
			get;
		}

		byte[] cvqzy(byte[] p0);
	}

	interface eqguh
	{
		lquyk<ujdok> emegr(xxntc<byte> p0, vbbys p1, mzahw<pvrwv> p2, caesm p3);

		lquyk<ujdok> bhizh(xxntc<byte> p0, vbbys p1, dkubz p2, mzahw<pvrwv> p3, caesm p4);
	}

	/// <summary>
	/// okcfw and ywswv take a ranuu where GetChannelBinding and HasChannelBinding take a
	/// ChannelBindingType.
	/// </summary>
	interface esmny
	{
		Rebex.Security.Authentication.ChannelBinding okcfw(ranuu p0);

		bool ywswv(ranuu p0);

		Rebex.Security.Authentication.ChannelBinding GetChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);

		bool HasChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);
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

	/// <summary>
	/// Same member shapes as jalleza.IChannelInformation; bgdns.msrpe returns these as an array.
	/// </summary>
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

	interface fltlv
	{
		void faiym(fuccb p0);
	}

	/// <summary>
	/// Three factories for baose: one from nothing, one from a PrivateKeyInfo and one from a
	/// PublicKeyInfo.
	/// </summary>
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

		/// <summary>
		/// By C# rules p1 is assigned on every return, including when false is returned.
		/// </summary>
		bool lpjve(int p0, out Rebex.Security.Cryptography.DiffieHellmanParameters p1);

		int[] kdcwc();

		string[] bmiht();

		pbqne cvgwb(string p0);

		string[] ufore();

		krphr bcgle(string p0, bool p1);

		string[] ajtza(string p0);

		khtzo bduow(string p0);

		string[] gwwsf();

		/// <summary>
		/// The result is nullable, so callers must handle the case with no value.
		/// </summary>
		Nullable<int> ghulc(string p0);

		string[] evzup();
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

		/// <summary>
		/// Because of params, a lone object[] passed as p2 becomes the whole argument list rather
		/// than a single argument.
		/// </summary>
		void mwgwc(Rebex.LogLevel p0, string p1, params object[] p2);
	}

	/// <summary>
	/// Resolves a target endpoint asynchronously for an outgoing connection.
	/// </summary>
	delegate Task<iqhkw> gmcmj(System.Net.EndPoint targetEndPoint);

	/// <summary>
	/// zrqxn and dbrap have opposite signatures, converting between byte[] and PublicKeyInfo.
	/// </summary>
	interface gnwib
	{
		Rebex.Security.Cryptography.Pkcs.PublicKeyInfo zrqxn(byte[] p0);

		byte[] dbrap(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo p0);
	}

	interface gszdx
	{
		xxntc<byte> gmomj(bsuhc p0);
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

		/// <summary>
		/// Getter only: the dictionary cannot be replaced, but callers can still change its
		/// entries.
		/// </summary>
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

	/// <summary>
	/// Same member shapes as jalleza.xebsp: fxehr and fbtxd return vjfdb, sulsm and ferum return
	/// pvrwv, and each pair differs by hojdz.
	/// </summary>
	interface hetwc : viuhf, IDisposable
	{
		vjfdb fxehr(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1, hojdz p2);

		vjfdb fbtxd(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1);

		pvrwv sulsm(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1, hojdz p2);

		pvrwv ferum(Rebex.Net.Tls13.StandardCipherSuite p0, pbwog p1);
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
		/// <summary>
		/// xtent and isags are typed forms of rdxyq and yufqi; TMessage must derive from or
		/// implement bsuhc.
		/// </summary>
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

	/// <summary>
	/// bvhof produces a PrivateKeyInfo and vlwuf takes one.
	/// </summary>
	interface httkg
	{
		Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo bvhof(fuccb p0, string p1);

		ccjkk vlwuf(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo p0);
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

	interface imykp
	{
		bool gqxqt(vdstc p0, vdstc p1, wqctf p2);

		bool ohliq(kdhpj p0, kdhpj p1, wqctf p2);

		bool kauwh(kdhpj p0, kdhpj p1, bsuhc p2);
	}

	interface jmgda : yshoa, bvlrw, IDisposable
	{
		void swnug(vlgqa p0);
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

	/// <summary>
	/// Same shape as jalleza.wrgsv.fgrhx, with wesvg in place of shntl.
	/// </summary>
	interface kajkn : aepxh
	{
		wesvg talxp<T>(wesvg p0, string p1, T p2);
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

		/// <summary>
		/// Each of the sixteen methods below takes one argument type and returns
		/// lquyk&lt;gsyik&gt;.
		/// </summary>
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

		/// <summary>
		/// zpdux and ssztq both select by KeyScheduleType and return mzahw&lt;ajftm&gt;, the type
		/// of pfljo.
		/// </summary>
		mzahw<ajftm> zpdux(Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType p0);

		mzahw<ajftm> ssztq(Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType p0);

		void ojbbx();
	}
}
