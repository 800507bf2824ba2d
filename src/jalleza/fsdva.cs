/*
 * Models the "Finished" handshake message, whose entire body is the verify data passed in. lpwrg
 * returns that data's enwcm, so the header the base class builds on demand reports exactly that
 * length. otkac routes the message to the connection state's nqhwi method.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using ZHNPKKHHLBTCKCHORYBTHBIUMWXGQHSOLMPVIOHICBHKRBNSIOJGJEYOAIVSSBRGSUFUYOCLFZLCJYZJSEXTBHQNVAUTNYWLDXFNNKKFZKQQP;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class fsdva : scqns
	{
		public fsdva(vtodc header, holxl<byte> verifyData) : base(header)
		{
			if (header != null && header.ydeyk != bqrsw.xuoxi)
			{
				throw new ArgumentException("header");
			}
			// Verify data whose ljzfm flag is set is rejected, so every instance holds usable body
			// bytes.
			if (verifyData.ljzfm)
			{
				throw new ArgumentException("verifyData");
			}
			this.verifyData = verifyData;
		}

		public fsdva(holxl<byte> verifyData) : this(null, verifyData)
		{
		}

		public holxl<byte> szqhs
		{
			get
			{
				this.udexp();
				return this.verifyData;
			}
		}

		public override string ydguk()
		{
			this.udexp();
			return fsdva.sxbya;
		}

		public override string ToString()
		{
			this.udexp();
			return pkoax.bmkbm(this, new yprga()).ToString();
		}

		/// <summary>
		/// The body is only the verify data, so its length is the data's enwcm. For example, 32
		/// bytes of verify data give a length of 32.
		/// </summary>
		protected override int lpwrg()
		{
			return this.szqhs.enwcm;
		}

		protected override bqrsw typmm()
		{
			return bqrsw.xuoxi;
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.nqhwi(this);
		}

		public const string sxbya = "Finished";

		[hzafr]
		private holxl<byte> verifyData;
	}
}
