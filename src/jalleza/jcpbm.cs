/*
 * Supplies the hash length for each hashing algorithm and a cached zero-filled block of that
 * length.
 */
#region Using directives

using System;
using System.Collections.Concurrent;

using Rebex.Security.Cryptography;

#endregion

namespace jalleza
{
	/// <summary>
	/// Provides the hash length and a cached all-zero hash for a hashing algorithm.
	/// </summary>
	internal static class jcpbm
	{
		private static readonly ConcurrentDictionary<HashingAlgorithmId, holxl<byte>> NilHashCache = new ConcurrentDictionary<HashingAlgorithmId, holxl<byte>>();

		/// <summary>
		/// Allocates a new zero byte array sized by zljpq, for example 48 bytes for an algorithm
		/// with 48-byte output.
		/// </summary>
		private static readonly Func<HashingAlgorithmId, holxl<byte>> GetEmptyHashUncached = (HashingAlgorithmId hashingAlgorithmId) => (holxl<byte>)new byte[(int)zljpq(hashingAlgorithmId)];

		public static jatwy zljpq(this HashingAlgorithmId hashingAlgorithmId)
		{
			return new jatwy(HashingAlgorithm.rclum(hashingAlgorithmId).Value);
		}

		public static holxl<byte> cgrik(this HashingAlgorithmId hashingAlgorithmId)
		{
			// Under contention GetOrAdd may run the factory more than once, but one stored array
			// per algorithm is then shared by all callers.
			return NilHashCache.GetOrAdd(hashingAlgorithmId, GetEmptyHashUncached);
		}
	}
}
