namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Contains symmetric key cipher identifiers for use with the SymmetricKeyAlgorithm.Create static method.
	/// </summary>
	internal enum SymmetricKeyAlgorithmId
	{
		/// <summary>
		/// AES encryption algorithm.
		/// </summary>
		AES = 0x0,
		/// <summary>
		/// TripleDES encryption algorithm.
		/// </summary>
		TripleDES,
		/// <summary>
		/// Twofish algorithm.
		/// </summary>
		Twofish,
		/// <summary>
		/// DES encryption algorithm.
		/// </summary>
		DES,
		/// <summary>
		/// RC2 algorithm.
		/// </summary>
		ArcTwo,
		/// <summary>
		/// RC4 algorithm.
		/// </summary>
		ArcFour,
		/// <summary>
		/// Blowfish algorithm.
		/// </summary>
		Blowfish
	}
}
