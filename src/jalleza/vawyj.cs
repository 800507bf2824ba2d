/*
 * Computes an HMAC over the transcript hash. The HMAC key comes from wftpl.wbldt applied to
 * baseKey, with an output length that jcpbm.zljpq gives for the chosen hash.
 */
using System;
using Rebex.Security.Cryptography;

namespace jalleza
{
	internal static class vawyj
	{
		public static holxl<byte> lbeio(uoyvo hashProvider, itsql baseKey, vshtg transcriptHash, HashingAlgorithmId hashAlgorithm)
		{
			itsql finishedKey = wftpl.wbldt(baseKey, pbcmg.zkqze, new xdrah(yjvjr.jjgnk), (int)jcpbm.zljpq(hashAlgorithm), hashAlgorithm);
			HashingAlgorithm hashingAlgorithm = hashProvider.yrrzm(hashAlgorithm);
			holxl<byte> result;
			try
			{
				hashingAlgorithm.KeyMode = HashingAlgorithmKeyMode.HMAC;
				HashingAlgorithm keyedAlgorithm = hashingAlgorithm;
				holxl<byte> keyBytes = finishedKey.urpcs;
				keyedAlgorithm.SetKey(keyBytes.rbpmn());
				HashingAlgorithm hashingAlgorithm3 = hashingAlgorithm;
				holxl<byte> hashBytes = transcriptHash.qkldn;
				result = hashingAlgorithm3.ComputeHash(hashBytes.rbpmn());
			}
			finally
			{
				// The hash object is disposed even when SetKey or ComputeHash throws.
				if (hashingAlgorithm != null)
				{
					((IDisposable)hashingAlgorithm).Dispose();
				}
			}
			return result;
		}
	}
}
