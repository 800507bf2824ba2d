namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Contains all parameters to initialize a <see cref="DiffieHellman"/> object.
	/// </summary>
	[System.Serializable]
	public struct DiffieHellmanParameters
	{
		/// <summary>
		/// The prime modulus.
		/// </summary>
		public byte[] P;

		/// <summary>
		/// The base generator.
		/// </summary>
		public byte[] G;

		/// <summary>
		/// The private value.
		/// </summary>
		public byte[] X;

		/// <summary>
		/// The public value.
		/// </summary>
		public byte[] Y;
	}
}
