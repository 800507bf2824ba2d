/*
 * Record encryptor. Once an IV is set, xvmeh rebuilds the nonce buffer from the write sequence
 * number in the statistics. jbusu forwards the nonce, associated data, plaintext, output and tag
 * buffers to the wrapped AEAD. Disposing disposes that AEAD as well.
 */
using System;

namespace jalleza
{
	internal class nuecu : hjurm, faggf, hkvfy, hajjq, IDisposable, iufal
	{
		private readonly wlkpr encryptor;

		public nuecu(wlkpr aeadEncryptor)
		{
			this.encryptor = aeadEncryptor;
		}

		public void jwesg(dmszp iv)
		{
			base.pdxuh(iv);
		}

		public void llisv(hdcnz iv)
		{
			base.pdxuh(iv);
		}

		public void xvmeh(xgetq statistics)
		{
			// A null statistics object throws ArgumentNullException before the nonce buffer is
			// touched.
			nuecu.CheckStatistics(statistics);
			mxkhy.jubwo(base.yycaq, base.vodah, statistics.znzko);
		}

		public int jbusu(holxl<byte> nonce, holxl<byte> associatedData, holxl<byte> plaintext, holxl<byte> ciphertext, holxl<byte> tag)
		{
			return this.encryptor.irnaw(nonce, associatedData, plaintext, ciphertext, tag);
		}

		protected override void baioa(bool disposing)
		{
			if (disposing)
			{
				this.encryptor.Dispose();
			}
			base.baioa(disposing);
		}

		private static void CheckStatistics(xgetq statistics)
		{
			if (statistics == null)
			{
				throw new ArgumentNullException("writeRecordStatistics");
			}
		}
	}
}
