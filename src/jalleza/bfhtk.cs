/*
 * Models a handshake message named "EndOfEarlyData" that has no body. lpwrg reports zero content
 * bytes, typmm supplies the wgwoh type for the header the base class builds on demand, and otkac
 * passes the message to the connection state's zuagf method.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using ZHNPKKHHLBTCKCHORYBTHBIUMWXGQHSOLMPVIOHICBHKRBNSIOJGJEYOAIVSSBRGSUFUYOCLFZLCJYZJSEXTBHQNVAUTNYWLDXFNNKKFZKQQP;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class bfhtk : scqns
	{
		public bfhtk(vtodc header) : base(header)
		{
			// A supplied header must already carry the wgwoh type. A null header is accepted and
			// is built later from typmm and lpwrg.
			if (header != null && header.ydeyk != bqrsw.wgwoh)
			{
				throw new ArgumentException("header");
			}
		}

		public bfhtk() : this(null)
		{
		}

		public override string ydguk()
		{
			this.udexp();
			return "EndOfEarlyData";
		}

		protected override int lpwrg()
		{
			return 0;
		}

		protected override bqrsw typmm()
		{
			return bqrsw.wgwoh;
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.zuagf(this);
		}
	}
}
