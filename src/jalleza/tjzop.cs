/*
 * Models the "KeyUpdate" handshake message, which carries a single vbapy value. Its body is always
 * one byte long. A supplied header must have the zgapm type, and the message is routed to the
 * connection state's nbxph method.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class tjzop : scqns
	{
		public tjzop(vtodc header, vbapy requestUpdate) : base(header)
		{
			if (header != null && header.ydeyk != bqrsw.zgapm)
			{
				throw new ArgumentException("header");
			}
			// The request value is passed to sfwow.qkrin before it is stored.
			sfwow.qkrin(requestUpdate);
			this.requestUpdate = requestUpdate;
		}

		public tjzop(vbapy requestUpdate) : this(null, requestUpdate)
		{
		}

		public vbapy wkvrm
		{
			get
			{
				this.udexp();
				return this.requestUpdate;
			}
		}

		public override string ydguk()
		{
			this.udexp();
			return tjzop.rdjmy;
		}

		public override string ToString()
		{
			this.udexp();
			return pkoax.jfwho(this, new yprga()).ToString();
		}

		/// <summary>
		/// The single vbapy value takes one body byte.
		/// </summary>
		protected override int lpwrg()
		{
			return 1;
		}

		protected override bqrsw typmm()
		{
			return bqrsw.zgapm;
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.nbxph(this);
		}

		public const string rdjmy = "KeyUpdate";

		private readonly vbapy requestUpdate;
	}
}
