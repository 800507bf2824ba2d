/*
 * Models the "ClientHello" handshake message: legacy fields, random, session id, cipher suites,
 * compression methods and a wrapped extension collection. Besides the extension calls it forwards,
 * it handles three cases. zlltl can replace the message bytes with synthetic bytes that hold a
 * hash. A truncated form can be read through cnckq, either set from outside when a truncated hjtro
 * is held, or cut from the raw bytes when the last extension has type ivpim. nwzna later installs
 * the full hjtro. qjflh picks a version, and nrojj adds padding up to a minimum length.
 */
using System;
using NMQSBWQVKXOGBDRELTRMDXXTQYETOABSYRTANLTMEXYUUTPSMPCJCFBKZXSQKABBYILOIBJUWMMBKDNVLEEKPUIIQFCRIEFARBJMRKILEWVGPQAX;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using ZHNPKKHHLBTCKCHORYBTHBIUMWXGQHSOLMPVIOHICBHKRBNSIOJGJEYOAIVSSBRGSUFUYOCLFZLCJYZJSEXTBHQNVAUTNYWLDXFNNKKFZKQQP;
using System.Collections.Generic;
using System.Linq;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;
using Z3MEvVW8aenGFBg1jeejb;
using xOc6emjVsK6TWA9w0UTyO;
using o6BX0C9mXpLRkde8V3lyO;
using zfe51XOFeo3BdsjpzAlTZ;
using swVDp6dVislmCCxawFrKu;
using N3w7iwCOsCqBLfeIqZDQL;
using wO26jW7MW75ixQE7BIIe7;

namespace jalleza
{
	internal class pyipi : scqns, vaoeg, IDisposable
	{
		/// <summary>
		/// The overloads all end in the full constructor. Those without a truncated extension pass
		/// fgfsd&lt;hjtro&gt;.qpudl, so cwuzu is false for them.
		/// </summary>
		public pyipi(vtodc header, qirzk legacyVersion, holxl<byte> random, holxl<byte> legacySessionId, holxl<ushort> cipherSuite, holxl<byte> legacyCompressionMethods, vaoeg extensions)
			: this(header, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions, fgfsd<hjtro>.qpudl)
		{
		}

		public pyipi(vtodc header, qirzk legacyVersion, holxl<byte> random, holxl<byte> legacySessionId, holxl<ushort> cipherSuite, holxl<byte> legacyCompressionMethods, vaoeg extensions, fgfsd<hjtro> truncatedPresharedKeyExtension) : base(header)
		{
			if (extensions == null)
			{
				throw new ArgumentNullException("extensions");
			}
			if (header != null && header.ydeyk != bqrsw.diwkx)
			{
				throw new ArgumentException("header");
			}
			if (random.ljzfm)
			{
				throw new ArgumentException("random");
			}
			if (cipherSuite.ljzfm)
			{
				throw new ArgumentException("cipherSuite");
			}
			this.random = random;
			this.legacyVersion = legacyVersion;
			this.legacySessionId = legacySessionId;
			this.cipherSuites = cipherSuite;
			this.legacyCompressionMethods = legacyCompressionMethods;
			this.truncatedPresharedKeyExtension = truncatedPresharedKeyExtension;
			// Both byte fields start as oyfgx. Because of this, iiygc is false until zlltl runs,
			// and cnckq has no stored truncated bytes until its setter is used.
			this.syntheticMessage = holxl<byte>.oyfgx;
			this.truncatedMessage = holxl<byte>.oyfgx;
			this.extensions = extensions;
		}

		public pyipi(qirzk legacyVersion, holxl<byte> random, holxl<byte> legacySessionId, holxl<ushort> cipherSuite, holxl<byte> legacyCompressionMethods, vaoeg extensions)
			: this(null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions, fgfsd<hjtro>.qpudl)
		{
		}

		public pyipi(qirzk legacyVersion, holxl<byte> random, holxl<byte> legacySessionId, holxl<ushort> cipherSuite, holxl<byte> legacyCompressionMethods, vaoeg extensions, fgfsd<hjtro> truncatedPresharedKeyExtension)
			: this(null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions, truncatedPresharedKeyExtension)
		{
		}

		public qirzk wtenz
		{
			get
			{
				this.udexp();
				return this.legacyVersion;
			}
		}

		public holxl<byte> sbdrl
		{
			get
			{
				this.udexp();
				return this.random;
			}
		}

		public holxl<byte> xhxzp
		{
			get
			{
				this.udexp();
				return this.legacySessionId;
			}
		}

		public holxl<ushort> drbvq
		{
			get
			{
				this.udexp();
				return this.cipherSuites;
			}
		}

		public holxl<byte> fkmec
		{
			get
			{
				this.udexp();
				return this.legacyCompressionMethods;
			}
		}

		public IEnumerable<xznkx> gtlil
		{
			get
			{
				this.udexp();
				return this.extensions.gtlil;
			}
		}

		public fgfsd<xznkx> srijn
		{
			get
			{
				this.udexp();
				return this.extensions.srijn;
			}
		}

		public int lvssb
		{
			get
			{
				this.udexp();
				return this.extensions.lvssb;
			}
		}

		public fgfsd<xznkx> rckuo(noxfr extensionType)
		{
			this.udexp();
			return this.extensions.rckuo(extensionType);
		}

		public int naisq()
		{
			this.udexp();
			return this.extensions.naisq();
		}

		public bool lsfch(noxfr extensionType)
		{
			this.udexp();
			return this.extensions.lsfch(extensionType);
		}

		public void wyunf(xznkx extension)
		{
			this.udexp();
			this.extensions.wyunf(extension);
		}

		public void acnht()
		{
			this.udexp();
			this.extensions.acnht();
		}

		/// <summary>
		/// This check is true only after zlltl has stored synthetic bytes. It does no disposal
		/// check.
		/// </summary>
		public bool iiygc
		{
			get
			{
				return !this.syntheticMessage.ljzfm;
			}
		}

		public override holxl<byte> yfsbo
		{
			get
			{
				this.udexp();
				// After zlltl, the synthetic hash bytes are returned here in place of the base
				// class's yfsbo, which is the raw data.
				return (!this.iiygc) ? base.yfsbo : this.syntheticMessage;
			}
		}

		/// <summary>
		/// The truncated bytes come from one of two sources, in this order. If a truncated hjtro is
		/// held (cwuzu), the stored bytes from the setter are returned. Otherwise, if the last
		/// extension is ivpim (nxrzg), they are cut from yfsbo. Synthetic messages and all other
		/// cases throw.
		/// </summary>
		public holxl<byte> cnckq
		{
			get
			{
				this.udexp();
				if (this.iiygc)
				{
					throw new InvalidOperationException(pyipi.NoTruncatedVersionMessage);
				}
				if (this.cwuzu)
				{
					return this.truncatedMessage;
				}
				if (this.nxrzg)
				{
					fgfsd<xznkx> lastExtension = this.extensions.srijn;
					// The omrta value of the ivpim extension is cut off the end of the message.
					// For example, a 500-byte yfsbo with omrta 70 yields its first 430 bytes.
					int length = lastExtension.iwipu().vipvh<hjtro>().omrta();
					return this.yfsbo.vodjp(0, this.yfsbo.enwcm - length);
				}
				throw new InvalidOperationException(pyipi.NoTruncatedVersionMessage);
			}
			set
			{
				this.udexp();
				// Truncated bytes can only be stored while a truncated hjtro is held.
				if (!this.cwuzu)
				{
					throw new InvalidOperationException(pyipi.NotTruncatedMessage);
				}
				this.truncatedMessage = value;
			}
		}

		public bool cwuzu
		{
			get
			{
				this.udexp();
				return this.truncatedPresharedKeyExtension.hzeyb;
			}
		}

		public fgfsd<hjtro> pibbl
		{
			get
			{
				this.udexp();
				return this.truncatedPresharedKeyExtension;
			}
		}

		/// <summary>
		/// This is true only when no truncated hjtro is held and the last extension in the
		/// collection has type ivpim. Only this case lets cnckq slice the raw bytes.
		/// </summary>
		public bool nxrzg
		{
			get
			{
				this.udexp();
				if (this.cwuzu)
				{
					return false;
				}
				fgfsd<xznkx> lastExtension = this.extensions.srijn;
				return lastExtension.hzeyb && lastExtension.iwipu().qramj == noxfr.ivpim;
			}
		}

		/// <summary>
		/// This builds synthetic bytes from the hash of zvbly and stores them, so iiygc becomes
		/// true and yfsbo returns these bytes from then on. The same object is returned.
		/// </summary>
		public virtual pyipi zlltl(Rebex.Security.Cryptography.HashingAlgorithm hashingAlgorithm)
		{
			if (hashingAlgorithm == null)
			{
				throw new ArgumentNullException("hashingAlgorithm");
			}
			using (SshBuffer writer = iakhx.fyfhv.kdzgu())
			{
				// The synthetic bytes are a 254 byte, then the algorithm's hash length written as
				// a dnvcd, then the hash itself.
				writer.zpmsz(254);
				int hashLength = Rebex.Security.Cryptography.HashingAlgorithm.rclum(hashingAlgorithm.Algorithm).Value;
				ofmxc.fpuci(writer, (dnvcd)hashLength);
				byte[] hash = hashingAlgorithm.ComputeHash(this.zvbly.rbpmn());
				ofmxc.bsnqn(writer, (holxl<byte>)hash);
				this.syntheticMessage = writer.agdby();
			}
			return this;
		}

		/// <summary>
		/// This is allowed only while a truncated hjtro is held, and only with an extension whose
		/// ftnot flag is clear. It adds the full extension to the collection and clears the
		/// truncated slot, so cwuzu becomes false afterwards and the cnckq setter then throws.
		/// </summary>
		public virtual pyipi nwzna(hjtro fullPresharedKeyExtension)
		{
			this.udexp();
			if (!this.cwuzu)
			{
				throw new InvalidOperationException(pyipi.NotTruncatedMessage);
			}
			if (fullPresharedKeyExtension.ftnot)
			{
				throw new ArgumentException("fullPresharedKeyExtension");
			}
			this.extensions.wyunf(fullPresharedKeyExtension);
			this.truncatedPresharedKeyExtension = fgfsd<hjtro>.qpudl;
			return this;
		}

		public override string ydguk()
		{
			this.udexp();
			return pyipi.onoat;
		}

		public override string ToString()
		{
			this.udexp();
			return pkoax.uwdmp(this, new yprga()).ToString();
		}

		/// <summary>
		/// The supported-versions extension (gvlom) takes precedence when it is present. Without
		/// it, the legacy version is used, except that jzkaq is reported as ymvhp.
		/// </summary>
		public override fgfsd<qirzk> qjflh()
		{
			fgfsd<xznkx> versionsExtension = this.rckuo(noxfr.gvlom);
			if (versionsExtension.wvusl)
			{
				return (this.legacyVersion != qirzk.jzkaq) ? this.legacyVersion : qirzk.ymvhp;
			}
			rpsrr supportedVersions = versionsExtension.iwipu().vipvh<rpsrr>();
			// An extension whose mdgfs is false, or a list that contains jzkaq, gives the empty
			// result. Otherwise the first listed version wins.
			if (!supportedVersions.mdgfs)
			{
				return fgfsd<qirzk>.qpudl;
			}
			if (supportedVersions.qlvqk.Any((qirzk version) => version == qirzk.jzkaq))
			{
				return fgfsd<qirzk>.qpudl;
			}
			return supportedVersions.qlvqk[0];
		}

		/// <summary>
		/// This pads the message so that the 4-byte header plus the body reach minimumLength. A
		/// minimum of 4 or less, or a message that is already long enough, returns this object
		/// unchanged.
		/// </summary>
		public pyipi nrojj(int minimumLength)
		{
			if (minimumLength <= 4)
			{
				return this;
			}
			int currentLength = 4 + this.lpwrg();
			if (currentLength >= minimumLength)
			{
				return this;
			}
			// For example, a minimum of 512 with a current total of 300 asks for 212 padding
			// bytes.
			int paddingLength = minimumLength - currentLength;
			fgfsd<xznkx> paddingExtension = this.rckuo(noxfr.kaljs);
			// An existing padding extension (kaljs) is resized in place. acnht is then called on
			// the collection, and this same object is returned.
			if (paddingExtension.hzeyb)
			{
				paddingExtension.iwipu().vipvh<kpjiz>().fjcix((ushort)paddingLength);
				this.acnht();
				return this;
			}
			juoml newExtensions = juoml.vidrx();
			kpjiz item = new kpjiz((ushort)paddingLength, bqrsw.diwkx);
			fgfsd<xznkx> lastExtension = this.srijn;
			// When the last extension is ivpim, the new padding goes right before it, so that
			// ivpim stays last. Otherwise the padding is appended at the end.
			bool needsPaddingBeforePreSharedKey = lastExtension.hzeyb && this.srijn.iwipu().qramj == noxfr.ivpim;
			bool paddingInserted = false;
			foreach (xznkx extension in this.gtlil)
			{
				if (needsPaddingBeforePreSharedKey && extension.qramj == noxfr.ivpim)
				{
					newExtensions.tmips(item);
					paddingInserted = true;
				}
				newExtensions.tmips(extension);
			}
			if (!paddingInserted)
			{
				newExtensions.tmips(item);
			}
			// The padded copy is a new object with its own extension list and the same truncated
			// hjtro. The original message, and the collection it owns, are left as they were.
			return new pyipi(this.wtenz, this.sbdrl, this.xhxzp, this.drbvq, this.fkmec, newExtensions, this.truncatedPresharedKeyExtension);
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.ynzcq(this);
		}

		protected override int lpwrg()
		{
			// The body is a fixed 35 bytes, plus the session id, plus two bytes, plus two bytes
			// per cipher suite, plus one byte, plus the compression methods, plus two bytes, plus
			// the extension size. For example, a 32-byte id, 3 suites, 1 method and 100 extension
			// bytes give 35+32+2+6+1+1+2+100 = 179.
			return 35 + this.xhxzp.enwcm + 2 + this.drbvq.enwcm * 2 + 1 + this.fkmec.enwcm + 2 + this.naisq();
		}

		protected override bqrsw typmm()
		{
			return bqrsw.diwkx;
		}

		protected override void yfzab(bool disposing)
		{
			if (disposing)
			{
				vaoeg disposable = this.extensions;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			base.yfzab(disposing);
		}

		public const string onoat = "ClientHello";

		private const string NotTruncatedMessage = "ClientHello is not truncated message.";

		private const string NoTruncatedVersionMessage = "Syntetic ClientHello does not have truncated (-PresharedKey.Binders) version.";

		[hzafr]
		private holxl<byte> legacyCompressionMethods;

		public static readonly byte[] ehzkq = new byte[1];

		[hzafr]
		private holxl<byte> legacySessionId;

		[hzafr]
		private qirzk legacyVersion;

		[hzafr]
		private holxl<byte> random;

		[hzafr]
		private holxl<ushort> cipherSuites;

		private holxl<byte> syntheticMessage;

		private holxl<byte> truncatedMessage;

		private fgfsd<hjtro> truncatedPresharedKeyExtension;

		private vaoeg extensions;
	}
}
