/*
 * Models a body-less pseudo-message named "InitKeyUpdatePseudoMessage". It returns true from
 * clhaa, uses the aotdh type, and is routed to the connection state's exzyb method.
 */
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class xitch : scqns
	{
		public override bool clhaa
		{
			get
			{
				this.udexp();
				return true;
			}
		}

		public override string ydguk()
		{
			this.udexp();
			return "InitKeyUpdatePseudoMessage";
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.exzyb(this);
		}

		protected override int lpwrg()
		{
			return 0;
		}

		protected override bqrsw typmm()
		{
			return bqrsw.aotdh;
		}
	}
}
