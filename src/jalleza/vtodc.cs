/*
 * Holds a handshake header: the message type, the content length and, optionally, the four raw
 * header bytes. scqns either receives one or builds one from a message's typmm and lpwrg, and it
 * fills yxstu from the start of its raw data. gbmex reports true for five specific types, and
 * ToString formats the type and length.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;
using iSHtmVmxJ2ZuPHkqAAnSx;

namespace jalleza
{
	internal class vtodc
	{
		public bqrsw ydeyk
		{
			get
			{
				return this.messageType;
			}
			private set
			{
				this.messageType = value;
			}
		}

		public dnvcd zsuhn
		{
			get
			{
				return this.contentLength;
			}
			private set
			{
				this.contentLength = value;
			}
		}

		public holxl<byte> yxstu
		{
			get
			{
				return this.rawHeader;
			}
			set
			{
				// Only an empty value or exactly ojlvr (4) bytes is accepted. Any other length
				// throws.
				if (value.ljzfm || value.enwcm == 4)
				{
					this.rawHeader = value;
					return;
				}
				throw new ArgumentException("value");
			}
		}

		public bool gbmex
		{
			get
			{
				bqrsw type = this.ydeyk;
				// The five types accepted here are diwkx, the value right after diwkx, wgwoh,
				// xuoxi and zgapm. Every other type gives false.
				if (type == bqrsw.diwkx || type == bqrsw.diwkx + 1 || type == bqrsw.wgwoh || type == bqrsw.xuoxi || type == bqrsw.zgapm)
				{
					return true;
				}
				return false;
			}
		}

		public override string ToString()
		{
			yprga builder = new yprga();
			builder.ckphe("Handshake");
			builder.dihth("msg_type", sfwow.ygfnd(this.ydeyk));
			builder.dihth("length", this.zsuhn);
			return builder.zcxne().ToString();
		}

		public vtodc(bqrsw messageType, dnvcd contentLength)
		{
			sfwow.whoro(messageType);
			this.ydeyk = messageType;
			this.zsuhn = contentLength;
		}

		private holxl<byte> rawHeader;

		/// <summary>
		/// This is the size of the raw header that yxstu accepts and that scqns copies from the
		/// start of the raw data.
		/// </summary>
		public const int ojlvr = 4;

		private bqrsw messageType;

		private dnvcd contentLength;
	}
}
