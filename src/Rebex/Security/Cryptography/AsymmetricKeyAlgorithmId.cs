namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Identifies the asymmetric key algorithm.
	/// </summary>
	public enum AsymmetricKeyAlgorithmId
	{
		/// <summary>
		/// RSA algorithm.
		/// </summary>
		RSA = 0x0,

		/// <summary>
		/// DSA algorithm.
		/// </summary>
		DSA = 0x1,

		/// <summary>
		/// The Diffie-Hellman key algorithm.
		/// </summary>
		DiffieHellman = 0x3,

		/// <summary>
		/// ECDSA algorithm.
		/// </summary>
		ECDsa = 0x5,

		/// <summary>
		/// ECDH algorithm.
		/// </summary>
		ECDH = 0x6,

		/// <summary>
		/// REd25519 and ed448 algorithms.
		/// </summary>
		EdDsa = 0x7
	}
}
