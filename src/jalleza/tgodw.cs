/*
 * Models a body-less pseudo-message named "EntryNewStatePseudoMessage" that carries an optional
 * earlier transition result. The shared knejd instance holds an empty result, while the public
 * constructor wraps a given one. It returns true from clhaa and is routed to the connection
 * state's uauib method.
 */
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class tgodw : scqns
	{
		/// <summary>
		/// This stores the given result, which dcilh returns without a disposal check.
		/// </summary>
		public tgodw(fgfsd<vzbal> lastHandshakeTransitionResult)
		{
			this.dcilh = lastHandshakeTransitionResult;
		}

		public fgfsd<vzbal> dcilh
		{
			get
			{
				return this.lastTransitionResult;
			}
			private set
			{
				this.lastTransitionResult = value;
			}
		}

		public override bool clhaa
		{
			get
			{
				this.udexp();
				return true;
			}
		}

		/// <summary>
		/// This returns the one shared instance built by the private constructor with
		/// fgfsd&lt;vzbal&gt;.qpudl.
		/// </summary>
		public static tgodw knejd
		{
			get
			{
				return tgodw.instance;
			}
		}

		public override string ydguk()
		{
			this.udexp();
			return tgodw.MessageName;
		}

		protected override int lpwrg()
		{
			return 0;
		}

		protected override bqrsw typmm()
		{
			return bqrsw.srlzp;
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			return connectionState.uauib(this);
		}

		private tgodw() : this(fgfsd<vzbal>.qpudl)
		{
		}

		private const string MessageName = "EntryNewStatePseudoMessage";

		private static readonly tgodw instance = new tgodw();

		private fgfsd<vzbal> lastTransitionResult;
	}
}
