/*
 * Models the "NewSessionTicket" handshake message. It holds a lifetime, an age-add value, a nonce,
 * the ticket bytes and a wrapped extension collection. It can be built from a ckmdq value, and
 * zpydh converts it back to one. Extension queries and changes go to the wrapped collection after
 * a disposal check. Disposing the message disposes that collection.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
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
	internal class gsvff : scqns, vaoeg, IDisposable
	{
		public gsvff(vtodc header, uint ticketLifeTime, uint ticketAgeAdd, holxl<byte> ticketNonce, holxl<byte> ticket, vaoeg extensions) : base(header)
		{
			if (extensions == null)
			{
				throw new ArgumentNullException("extensions");
			}
			if (header != null && header.ydeyk != bqrsw.tdeuv)
			{
				throw new ArgumentException("header");
			}
			// A ticket whose ljzfm flag is set is rejected. The nonce is not checked and may be of
			// any length.
			if (ticket.ljzfm)
			{
				throw new ArgumentException("ticket");
			}
			this.ticketLifeTime = ticketLifeTime;
			this.ticketAgeAdd = ticketAgeAdd;
			this.ticketNonce = ticketNonce;
			this.ticket = ticket;
			this.extensions = extensions;
		}

		public gsvff(uint ticketLifeTime, uint ticketAgeAdd, holxl<byte> ticketNonce, holxl<byte> ticket, vaoeg extensions)
			: this(null, ticketLifeTime, ticketAgeAdd, ticketNonce, ticket, extensions)
		{
		}

		/// <summary>
		/// A message built from a ckmdq gets the shared juoml.gpjmv collection as its extensions.
		/// Disposing this message then calls Dispose on that shared object.
		/// </summary>
		public gsvff(ckmdq newSessionTicket)
			: this(newSessionTicket.dtfer, newSessionTicket.lgfyo, newSessionTicket.vdmev, newSessionTicket.hpmli, juoml.gpjmv)
		{
		}

		public uint futxf
		{
			get
			{
				this.udexp();
				return this.ticketLifeTime;
			}
		}

		public uint coxic
		{
			get
			{
				this.udexp();
				return this.ticketAgeAdd;
			}
		}

		public holxl<byte> cbrul
		{
			get
			{
				this.udexp();
				return this.ticketNonce;
			}
		}

		public holxl<byte> vaqnc
		{
			get
			{
				this.udexp();
				return this.ticket;
			}
		}

		/// <summary>
		/// Only the lifetime, age-add, nonce and ticket are carried over into the ckmdq. Any
		/// extensions are not part of the result.
		/// </summary>
		public ckmdq zpydh()
		{
			this.udexp();
			return new ckmdq(this.futxf, this.coxic, this.cbrul, this.vaqnc);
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

		public override string ydguk()
		{
			this.udexp();
			return gsvff.vimni;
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
		/// This disposes the extension collection this message holds, including one supplied by the
		/// ckmdq constructor.
		/// </summary>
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

		public override string ToString()
		{
			this.udexp();
			return pkoax.nljcd(this, new yprga()).ToString();
		}

		protected override int lpwrg()
		{
			// The length is a fixed 9 bytes, plus the nonce, plus two bytes, plus the ticket, plus
			// two bytes, plus the extension size. For example, an 8-byte nonce, a 100-byte ticket
			// and no extensions give 9+8+2+100+2+0 = 121.
			return 9 + this.cbrul.enwcm + 2 + this.vaqnc.enwcm + 2 + this.naisq();
		}

		protected override bqrsw typmm()
		{
			return bqrsw.tdeuv;
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.wuqrx(this);
		}

		public const string vimni = "NewSessionTicket";

		private readonly uint ticketLifeTime;

		private readonly uint ticketAgeAdd;

		[hzafr]
		private holxl<byte> ticketNonce;

		[hzafr]
		private holxl<byte> ticket;

		private vaoeg extensions;
	}
}
