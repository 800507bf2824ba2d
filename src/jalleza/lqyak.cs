/*
 * Models a body-less internal message named "SendNewSessionTicketPseudoMessage". Its only instance
 * is the static yupbz. It returns true from clhaa, reports zero body bytes, and is routed to the
 * connection state's cgbtq method.
 */
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class lqyak : scqns
	{
		/// <summary>
		/// The private constructor means that yupbz is the only instance.
		/// </summary>
		private lqyak()
		{
		}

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
			return "SendNewSessionTicketPseudoMessage";
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.cgbtq(this);
		}

		protected override int lpwrg()
		{
			return 0;
		}

		protected override bqrsw typmm()
		{
			return bqrsw.sjhun;
		}

		public static lqyak yupbz = new lqyak();
	}
}
