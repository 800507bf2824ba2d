using System;
using Rebex.IO;
using Rebex.Security.Cryptography;

namespace jalleza
{
	/// <summary>
	/// Hashes a range of an open file for the SFTP check-file extension.
	/// </summary>
	internal static class Checksum
	{
		/// <summary>
		/// Hashes length bytes from offset (length 0: up to the end of the file). With a block size
		/// of 0 one hash covers the whole range; otherwise each block gets its own hash (the last
		/// one may be shorter) and the hashes are concatenated.
		/// </summary>
		public static byte[] kohnz(IOpenFile file, ChecksumAlgorithm algorithm, long offset, ulong length, uint blockSize)
		{
			file.mcjpx(FileSeekOrigin.fusvi, offset);

			using (var hashing = new HashingAlgorithm((HashingAlgorithmId)algorithm))
			using (IHashTransform transform = hashing.CreateTransform())
			{
				var result = new System.IO.MemoryStream();
				byte[] buffer = new byte[65536];
				bool toEnd = length == 0;
				ulong remaining = length;
				ulong inBlock = 0;
				bool blockHasData = false;

				while (toEnd || remaining > 0)
				{
					int count = buffer.Length;
					if (!toEnd && remaining < (ulong)count)
						count = (int)remaining;
					if (blockSize > 0 && (ulong)count > blockSize - inBlock)
						count = (int)(blockSize - inBlock);

					int read = file.klybx(buffer, 0, count);
					if (read == 0)
						break;

					transform.Process(buffer, 0, read);
					blockHasData = true;
					remaining -= toEnd ? 0 : (ulong)read;
					inBlock += (ulong)read;

					if (blockSize > 0 && inBlock == blockSize)
					{
						byte[] hash = transform.GetHash();
						result.Write(hash, 0, hash.Length);
						inBlock = 0;
						blockHasData = false;
					}
				}

				if (blockSize == 0 || blockHasData)
				{
					byte[] hash = transform.GetHash();
					result.Write(hash, 0, hash.Length);
				}

				return result.ToArray();
			}
		}
	}
}
