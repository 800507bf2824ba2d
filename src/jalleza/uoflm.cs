/*
 * Record decryptor that mirrors the encryptor. It requires a non-null AEAD decryptor. cgbfs
 * rebuilds the nonce from the read sequence number, and zvzmq forwards buffers to the decryptor
 * and returns its result. Dispose releases the decryptor before the header buffer.
 */
using System;

namespace jalleza
{
	internal class uoflm : hjurm, dfadg, kugtg, hajjq, IDisposable, jidev
	{
		private readonly ugkft decryptor;

		public uoflm(ugkft aeadDecryptor)
		{
			if (aeadDecryptor == null)
			{
				throw new ArgumentNullException("aeadDecryptor");
			}
			this.decryptor = aeadDecryptor;
		}

		public void cgbfs(fplly statistics)
		{
			uoflm.CheckStatistics(statistics);
			// Relies on jancl or ldzdc having run first, so that yycaq and vodah hold the IV and a
			// nonce buffer of matching length.
			mxkhy.jubwo(base.yycaq, base.vodah, statistics.blvmk);
		}

		public void jancl(hdcnz iv)
		{
			base.pdxuh(iv);
		}

		public void ldzdc(dmszp iv)
		{
			base.pdxuh(iv);
		}

		public int zvzmq(holxl<byte> nonce, holxl<byte> associatedData, holxl<byte> ciphertext, holxl<byte> plaintext, holxl<byte> tag)
		{
			return this.decryptor.cfhed(nonce, associatedData, ciphertext, plaintext, tag);
		}

		protected override void baioa(bool disposing)
		{
			if (disposing)
			{
				this.decryptor.Dispose();
			}
			base.baioa(disposing);
		}

		private static void CheckStatistics(fplly statistics)
		{
			if (statistics == null)
			{
				throw new ArgumentNullException("readRecordStatistics");
			}
		}
	}
}
