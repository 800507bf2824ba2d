namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Contains algorithm identifiers for use with the cryptographic hash functions.
	/// </summary>
	public enum HashingAlgorithmId
	{
		/// <summary>
		/// SHA1 algorithm (Obsolate),
		/// </summary>
		SHA1 = 0x1,
		/// <summary>
		/// SHA224 algorithm.
		/// </summary>
		SHA224,
		/// <summary>
		/// SHA256 algorithm.
		/// </summary>
		SHA256,
		/// <summary>
		/// SHA384 algorithm.
		/// </summary>
		SHA384,
		/// <summary>
		/// SHA512 algorithm.
		/// </summary>
		SHA512,
		/// <summary>
		/// MD4 algorithm (Obsolate).
		/// </summary>
		MD4,
		/// <summary>
		/// MD5 algorithm (Obsolete).
		/// </summary>
		MD5
	}
}
