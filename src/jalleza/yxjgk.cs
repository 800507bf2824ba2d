/*
 * Generates a key pair for the group that moalu.xbgyq picks from the parameters and returns it
 * with its encoded public value. If jwqkm.itzvs holds and the group's feblx is set, Diffie-Hellman
 * parameters from jwqkm.dpiuv are imported. Otherwise the group must have winwe set, or mzxgl is
 * thrown. mrsel accepts any peer key unless itzvs holds, in which case jwqkm.paylt decides.
 */
using System;
using Rebex.Security.Cryptography;

namespace jalleza
{
	internal class yxjgk : xplqq, IDisposable
	{
		private bool disposed;

		public yxjgk()
		{
			this.disposed = false;
		}

		public qdkqq hovux(hbjdx parameters)
		{
			this.zdova();
			tngya group = moalu.xbgyq(parameters);
			AsymmetricKeyAlgorithm asymmetricKeyAlgorithm = new AsymmetricKeyAlgorithm();
			AsymmetricKeyAlgorithmId algorithmId = group.dnlcf;
			byte[] array;
			if (jwqkm.itzvs(parameters) && group.feblx)
			{
				DiffieHellmanParameters dp = jwqkm.dpiuv(parameters);
				asymmetricKeyAlgorithm.ImportKey(dp);
				array = asymmetricKeyAlgorithm.ckacs();
				// A public value shorter than the prime, say 255 bytes for a 256-byte P, is
				// extended to 256 bytes by ByteArrayHelper.wxqfe.
				int num = dp.P.Length;
				if (array.Length < num)
				{
					array = ByteArrayHelper.wxqfe(array, num);
				}
			}
			else
			{
				if (!group.winwe)
				{
					throw new mzxgl("Unsupported group.");
				}
				asymmetricKeyAlgorithm.GenerateKey(algorithmId, group.rlibb);
				array = asymmetricKeyAlgorithm.ckacs();
			}
			// A public-only algorithm object is not stored; fgfsd<AsymmetricKeyAlgorithm>.qpudl
			// takes its place.
			return new qdkqq(new jtnaw(asymmetricKeyAlgorithm.Algorithm, asymmetricKeyAlgorithm.PublicOnly ? fgfsd<AsymmetricKeyAlgorithm>.qpudl : asymmetricKeyAlgorithm, array), parameters);
		}

		public bool mrsel(hbjdx parameters, holxl<byte> publicKey)
		{
			return !jwqkm.itzvs(parameters) || jwqkm.paylt(parameters, publicKey);
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.yxruz(true);
			this.disposed = true;
		}

		protected void yxruz(bool disposing)
		{
		}

		protected virtual void zdova()
		{
			if (this.disposed)
			{
				yvseu.tzxpl(base.GetType());
			}
		}
	}
}
