/*
 * Shared state for record encryptors and decryptors: a five-byte record header buffer, the static
 * IV and a nonce buffer sized to it. Subclasses set the IV through pdxuh and then refill the nonce
 * for each record. Dispose runs baioa only once; subclasses extend baioa to release their cipher
 * before calling this version.
 */
using System;

namespace jalleza
{
	internal class hjurm : hajjq, IDisposable
	{
		private readonly SshBuffer recordHeader;

		private holxl<byte> iv;

		private bool disposed;

		private holxl<byte> nonce;

		public hjurm()
		{
			this.recordHeader = iakhx.fyfhv.lxlci(new byte[5]);
			this.disposed = false;
		}

		protected holxl<byte> vodah
		{
			get
			{
				return this.nonce;
			}
			set
			{
				this.nonce = value;
			}
		}

		public holxl<byte> yycaq
		{
			get
			{
				return this.iv;
			}
			set
			{
				this.iv = value;
			}
		}

		public SshBuffer ubsfi()
		{
			return this.recordHeader;
		}

		public holxl<byte> brmcd
		{
			get
			{
				return this.nonce;
			}
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.baioa(true);
			this.disposed = true;
		}

		public wylfr zmgky
		{
			get
			{
				return new wylfr(16);
			}
		}

		protected virtual void baioa(bool disposing)
		{
			iakhx.fyfhv.ymonj(this.recordHeader);
		}

		[System.Diagnostics.Conditional("DEBUG")]
		protected virtual void xmlrv()
		{
			if (this.disposed)
			{
				yvseu.tzxpl(base.GetType());
			}
		}

		/// <summary>
		/// The nonce array is replaced only when its length differs from the IV's, so later IVs of
		/// the same length reuse the same buffer.
		/// </summary>
		protected void pdxuh(holxl<byte> iv)
		{
			this.iv = iv;
			if (this.nonce.kgqrq != this.iv.kgqrq)
			{
				this.nonce = new byte[this.iv.kgqrq];
			}
		}
	}
}
