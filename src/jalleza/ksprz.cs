#region Using directives

using System;

#endregion

namespace jalleza
{
	/// <summary>
	/// Provides the hash length of a hashing algorithm.
	/// </summary>
	internal static class ksprz
	{
		/// <summary>
		/// Throws on a null argument instead of letting the lookup fail later.
		/// </summary>
		public static jatwy zjjur(this Rebex.Security.Cryptography.HashingAlgorithm hashingAlgorithm)
		{
			if (hashingAlgorithm == null)
			{
				throw new ArgumentNullException("hashingAlgorithm");
			}

			return jcpbm.zljpq(hashingAlgorithm.Algorithm);
		}
	}
}
