using System;
using System.Diagnostics;

using Rebex.Security.Cryptography;

namespace jalleza
{
	/// <summary>
	/// Methods for Hmac-based Key Derivation Functions (HKDF) and related operations as described in RFC 5869.
	/// </summary>
	/// <remarks>
	/// <para>
	/// HMAC-based key derivation function (HKDF) is a simple key derivation function (KDF) based on a hash-based message authentication code (HMAC).
	/// It was then contributed to the IETF which released it as RFC 5869. It is, in some sense, the "extract-then-expand" key derivation function.
	/// </para>
	/// </remarks>
	internal static class Hkdf
	{
		/// <summary>
		/// Extracts a pseudorandom key (PRK) based on input keying material and optional salt.
		/// </summary>
		/// <param name="salt">Optional salt value (a non-secret random value); if <c>null</c>, a key of hash size taken from the shared buffer pool is used.</param>
		/// <param name="ikm">Input keying material.</param>
		/// <param name="hashSize">Underlying hash size in bytes.</param>
		/// <param name="hashAlgorithm">Underlying hash algorithm.</param>
		public static PseudoRandomKey Extract(holxl<byte> salt, InputKeyingMaterial ikm, int hashSize, HashingAlgorithmId hashAlgorithm)
		{
			if (hashSize <= 0)
				throw new ArgumentOutOfRangeException("hashSizeInBytes");

			if (ikm.Key.ljzfm)
				throw new ArgumentException(nameof(ikm));

			// When salt.ljzfm is set, hashSize bytes obtained from gqnpy<byte>.pmzir stand in as
			// the HMAC key.
			bool useZeroSalt = salt.ljzfm;
			var hashProvider = new HashingAlgorithm(hashAlgorithm);
			try
			{
				var saltInternal = useZeroSalt ? fzfnn.afxsu<byte>(gqnpy<byte>.pmzir.dxiti(hashSize), 0, hashSize) : salt;
				if (useZeroSalt)
					Array.Clear(saltInternal.gaobb, 0, hashSize);

				hashProvider.KeyMode = HashingAlgorithmKeyMode.HMAC;
				hashProvider.SetKey(saltInternal.rbpmn());

				byte[] hash = hashProvider.ComputeHash(ikm.Key.rbpmn());

				// Only a buffer obtained here is handed back, and only after the hash has been
				// computed. A caller's salt is never passed to lhdrt.
				if (useZeroSalt)
					gqnpy<byte>.pmzir.lhdrt(saltInternal.gaobb, false);

				return new PseudoRandomKey(hash);
			}
			finally
			{
				((IDisposable)hashProvider)?.Dispose();
			}
		}

		/// <summary>
		/// Derives output keying material.
		/// </summary>
		/// <param name="prk">A pseudorandom key.</param>
		/// <param name="info">Optional context and application specific information.</param>
		/// <param name="hashSize">Underlying hash size in bytes.</param>
		/// <param name="requiredOutputLength">Required output length in bytes.</param>
		/// <param name="hashAlgorithm">Underlying hash algorithm.</param>
		public static OutputKeyingMaterial Expand(PseudoRandomKey prk, holxl<byte> info, int hashSize, int requiredOutputLength, HashingAlgorithmId hashAlgorithm)
		{
			holxl<byte> key = prk.Key;
			if (key.ljzfm)
				throw new ArgumentException("key");

			if (requiredOutputLength <= 0)
				throw new ArgumentOutOfRangeException(nameof(requiredOutputLength));

			if (hashSize <= 0)
				throw new ArgumentOutOfRangeException(nameof(hashSize));

			// A key shorter than hashSize is rejected.
			if (key.enwcm < hashSize)
				throw new ArgumentException("key");

			var infoInternal = info.ljzfm ? (holxl<byte>)okxbb.rvetm : info;
			byte[] infoArray = infoInternal.gaobb;

			int infoOffset = info.ljzfm ? 0 : info.lcqmj;
			int infoCount = info.kgqrq;

			int hashLength = HashingAlgorithm.rclum(hashAlgorithm).Value;

			// The round counter is a single byte, so at most 255 blocks can be produced. With a
			// 32-byte hash the output is capped at 8160 bytes.
			int maxOutLength = MaxOutputLength(hashLength);
			if (requiredOutputLength > maxOutLength)
				throw new ArgumentOutOfRangeException(nameof(requiredOutputLength));

			byte[] outerProduct = new byte[requiredOutputLength];

			// The first round chains okxbb.rvetm as its previous block. Every later round chains
			// the block just produced.
			byte[] hashBone = okxbb.rvetm;
			var hi = new byte[1];
			int copied = 0;

			var hashProvider = new HashingAlgorithm(hashAlgorithm);
			try
			{
				hashProvider.KeyMode = HashingAlgorithmKeyMode.HMAC;
				hashProvider.SetKey(key.rbpmn());

				IHashTransform concat = hashProvider.CreateTransform();
				try
				{
					// Each round computes HMAC(key, previous block | info | round) and appends up
					// to hashLength bytes. With a 32-byte hash and 80 bytes requested, rounds 1 to
					// 3 copy 32, 32 and 16 bytes.
					for (int round = 1; copied < requiredOutputLength; round++)
					{
						// The transform is reused across rounds. Reset starts each block over
						// under the key set above.
						concat.Reset();
						concat.Process(hashBone, 0, hashBone.Length);
						concat.Process(infoArray, infoOffset, infoCount);
						// The earlier length limit keeps round at 255 or below, so this cast never
						// wraps.
						hi[0] = (byte)round;
						concat.Process(hi, 0, 1);
						hashBone = concat.GetHash();

						int blockLength = Math.Min(hashLength, requiredOutputLength - copied);
						Array.Copy(hashBone, 0, outerProduct, copied, blockLength);
						copied += blockLength;
					}
				}
				finally
				{
					concat?.Dispose();
				}
			}
			finally
			{
				((IDisposable)hashProvider)?.Dispose();
			}

			return new OutputKeyingMaterial(outerProduct);
		}

		public static int MaxOutputLength(int hashLength)
		{
			return 255 * hashLength;
		}
	}
}
