namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Different hashing algorithms supported by the <see cref="HashingAlgorithm"/> class.
	/// </summary>
	internal enum HashingAlgorithmKeyMode
	{
		/// <summary>
		/// None of the algorithms found.
		/// </summary>
		None = 0x0,
		/// <summary>
		/// Keyed-Hash Message Authentication Code algorithm.
		/// </summary>
		HMAC
	}
}
