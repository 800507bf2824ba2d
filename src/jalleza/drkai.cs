/*
 * Models the "EncryptedExtensions" handshake message, which is a wrapper around an extension
 * collection passed in by the caller. Every vaoeg member first checks that the message is not
 * disposed, then forwards to that collection. The body length is two bytes plus the collection's
 * naisq size. Disposing the message also disposes the wrapped collection, so the caller must not
 * keep using the collection afterwards.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using ZHNPKKHHLBTCKCHORYBTHBIUMWXGQHSOLMPVIOHICBHKRBNSIOJGJEYOAIVSSBRGSUFUYOCLFZLCJYZJSEXTBHQNVAUTNYWLDXFNNKKFZKQQP;
using System.Collections.Generic;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;
using N3w7iwCOsCqBLfeIqZDQL;
using wO26jW7MW75ixQE7BIIe7;
using Z3MEvVW8aenGFBg1jeejb;
using xOc6emjVsK6TWA9w0UTyO;

namespace jalleza
{
	internal class drkai : scqns, vaoeg, IDisposable
	{
		/// <summary>
		/// The extension collection is mandatory. The header is optional, but when given it must
		/// have the gorbu type.
		/// </summary>
		public drkai(vtodc header, vaoeg extensions) : base(header)
		{
			if (extensions == null)
			{
				throw new ArgumentNullException("extensions");
			}
			if (header != null && header.ydeyk != bqrsw.gorbu)
			{
				throw new ArgumentException("header");
			}
			this.extensions = extensions;
		}

		public drkai(vaoeg extensions) : this(null, extensions)
		{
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

		public override string ydguk()
		{
			this.udexp();
			return drkai.efwem;
		}

		public override string ToString()
		{
			this.udexp();
			return pkoax.rhjpg(this, new yprga()).ToString();
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.wmbxu(this);
		}

		protected override int lpwrg()
		{
			// The two fixed bytes come before the extension bytes. For example, a naisq of 40
			// gives a 42-byte body.
			return 2 + this.naisq();
		}

		protected override bqrsw typmm()
		{
			return bqrsw.gorbu;
		}

		protected override void yfzab(bool disposing)
		{
			if (disposing)
			{
				// The message owns the extension collection it wraps, so disposing the message
				// also disposes that collection before the base cleanup runs.
				vaoeg disposable = this.extensions;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			base.yfzab(disposing);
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

		public const string efwem = "EncryptedExtensions";

		private vaoeg extensions;
	}
}
