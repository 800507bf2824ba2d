using Rebex.Security.Cryptography;

namespace jalleza
{
	/// <summary>
	/// The shared secret K of a key exchange with the exchange's hash; hashes put K first, encoded
	/// as an mpint (RFC 4253 section 7.2).
	/// </summary>
	internal class SharedSecret
	{
		private readonly HashingAlgorithmId hashAlgorithm;
		private readonly byte[] encodedSecret;

		public SharedSecret(HashingAlgorithmId hashAlgorithm, byte[] sharedSecret)
		{
			this.hashAlgorithm = hashAlgorithm;
			SshBuffer writer = new SshBuffer();
			writer.fcjtc(sharedSecret);
			this.encodedSecret = writer.bzhuz();
		}

		/// <summary>
		/// HASH(mpint K || parts...).
		/// </summary>
		internal byte[] ComputeHash(params byte[][] parts)
		{
			using (HashingAlgorithm hash = new HashingAlgorithm(this.hashAlgorithm))
			using (IHashTransform transform = hash.CreateTransform())
			{
				transform.Process(this.encodedSecret, 0, this.encodedSecret.Length);
				foreach (byte[] part in parts)
					transform.Process(part, 0, part.Length);
				return transform.GetHash();
			}
		}
	}
}
