/*
 * Base for all handshake messages and pseudo-messages. It holds an optional header, the raw bytes
 * and a disposed flag. When no header was supplied, one is built on first access from the
 * subclass's typmm and lpwrg. wilko sends each message to the matching per-type method of a
 * connection state through otkac. Most members call udexp first so that use after Dispose is
 * reported.
 */
using System;
using ZBXRPVDRJQEMXKDQENJGJKUWQRQDBOWZDKIRPVCIYAUENJETTEUVASPDGALOLGWGULMVHZFZQSYJKXAMDUGTBZXPPQDSWSTRHZGSZUAYNYESIPN;
using RSA2LYP5BC5YTX516WZRZW7EWPIGE;
using E6W9QNPSPTMS35MT52JU3I57HWRZO;

namespace jalleza
{
	internal abstract class scqns : IDisposable
	{
		protected scqns(vtodc header)
		{
			this.header = header;
			this.isDisposed = false;
		}

		protected scqns() : this(null)
		{
		}

		public abstract string ydguk();

		protected abstract int lpwrg();

		protected abstract bqrsw typmm();

		protected abstract skwur<vzbal> otkac(eikrv connectionState);

		public vtodc qtcjs
		{
			get
			{
				this.udexp();
				vtodc result = this.header;
				if (result == null)
				{
					// The header is built once and then cached. Body changes made after the first
					// read, such as added extensions, are not reflected in its length.
					result = (this.header = this.vmroh());
				}
				return result;
			}
		}

		public virtual holxl<byte> zvbly
		{
			get
			{
				this.udexp();
				return this.rawData;
			}
			set
			{
				this.udexp();
				this.rawData = value;
				// Setting the raw bytes also copies their first four bytes into the header's
				// yxstu. An empty value clears it. This forces the header to be created if it did
				// not exist yet.
				this.UpdateHeaderRawData();
			}
		}

		public virtual holxl<byte> yfsbo
		{
			get
			{
				this.udexp();
				return this.zvbly;
			}
		}

		public virtual bool clhaa
		{
			get
			{
				this.udexp();
				return false;
			}
		}

		public void Dispose()
		{
			this.yfzab(true);
			// The subclass cleanup runs before the flag is set, so udexp calls made inside yfzab
			// still see the object as live.
			this.isDisposed = true;
		}

		public virtual skwur<vzbal> wilko(eikrv connectionState)
		{
			this.udexp();
			if (connectionState == null)
			{
				throw new ArgumentNullException("connectionState");
			}
			// The connection state is checked before dispatch. Each subclass then calls its own
			// eikrv method.
			return this.otkac(connectionState);
		}

		public virtual fgfsd<qirzk> qjflh()
		{
			return fgfsd<qirzk>.qpudl;
		}

		public override string ToString()
		{
			this.udexp();
			return this.ydguk();
		}

		protected virtual vtodc vmroh()
		{
			this.udexp();
			return new vtodc(this.typmm(), (dnvcd)this.lpwrg());
		}

		protected virtual void yfzab(bool disposing)
		{
		}

		protected virtual void udexp()
		{
			if (this.isDisposed)
			{
				// Only disposed objects reach this call, which is given the runtime type of the
				// object.
				yvseu.tzxpl(base.GetType());
			}
		}

		private void UpdateHeaderRawData()
		{
			this.qtcjs.yxstu = ((!this.rawData.ljzfm) ? this.rawData.vodjp(0, 4) : holxl<byte>.oyfgx);
		}

		private bool isDisposed;

		private vtodc header;

		private holxl<byte> rawData;
	}
}
