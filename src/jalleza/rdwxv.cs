/*
 * Supplies random bytes from CryptoHelper.GetRandomBytes and reports any use after Dispose.
 */
using System;
using Rebex.Security.Cryptography;

namespace jalleza
{
	internal class rdwxv : butbg, IDisposable
	{
		private bool disposed;

		public holxl<byte> nebnt(int numberOfBytes)
		{
			this.bjwnh();
			if (numberOfBytes <= 0)
			{
				throw new ArgumentOutOfRangeException("numberOfBytes");
			}
			return CryptoHelper.GetRandomBytes(numberOfBytes);
		}

		public uint vuljo()
		{
			// Four random bytes are read as a uint in the machine's byte order.
			return BitConverter.ToUInt32(this.nebnt(4).rbpmn(), 0);
		}

		public uint gesyc(uint maxValue)
		{
			// The result lies between 0 and maxValue-1, and a maxValue of 0 throws
			// DivideByZeroException.
			return this.vuljo() % maxValue;
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.lfcki(true);
			this.disposed = true;
		}

		protected void lfcki(bool disposing)
		{
		}

		protected virtual void bjwnh()
		{
			if (this.disposed)
			{
				yvseu.tzxpl(base.GetType());
			}
		}
	}
}
