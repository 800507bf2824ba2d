/*
 * Models a placeholder message named "EmptyPseudoMessage" that records how many bytes are still
 * required. That count is also used as its body length. It cannot be dispatched: otkac throws, so
 * wilko throws on it.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using ZHNPKKHHLBTCKCHORYBTHBIUMWXGQHSOLMPVIOHICBHKRBNSIOJGJEYOAIVSSBRGSUFUYOCLFZLCJYZJSEXTBHQNVAUTNYWLDXFNNKKFZKQQP;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class zjner : scqns
	{
		public int qtoct
		{
			get
			{
				this.udexp();
				return this.requiredBytes;
			}
		}

		public zjner() : this(0)
		{
		}

		public zjner(int requiredBytesForFullMessage)
		{
			// Negative counts are rejected, so qtoct and the header length are never below zero.
			if (requiredBytesForFullMessage < 0)
			{
				throw new ArgumentOutOfRangeException("requiredBytesForFullMessage");
			}
			this.requiredBytes = requiredBytesForFullMessage;
		}

		public override string ydguk()
		{
			this.udexp();
			return "EmptyPseudoMessage";
		}

		/// <summary>
		/// The required byte count is used as the body length. For example, zjner(10) makes a built
		/// header report length 10 with the pngsu type.
		/// </summary>
		protected override int lpwrg()
		{
			return this.qtoct;
		}

		protected override bqrsw typmm()
		{
			return bqrsw.pngsu;
		}

		protected override skwur<vzbal> otkac(eikrv connectionState)
		{
			// This message is never handed to a connection state, so calling wilko on it throws
			// InvalidOperationException.
			throw new InvalidOperationException();
		}

		private readonly int requiredBytes;

		/// <summary>
		/// Shared instance with a required count of zero.
		/// </summary>
		public static readonly zjner iuyol = new zjner();
	}
}
