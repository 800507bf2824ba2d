using System;

namespace jalleza
{
	/// <summary>
	/// Derives the keys of RFC 4253 section 7.2: HASH(K || H || letter || session_id), extended by
	/// HASH(K || H || K1 || ... ) until long enough.
	/// </summary>
	internal class SshKeyDerivation
	{
		private readonly SharedSecret secret;
		private readonly byte[] exchangeHash;
		private readonly byte[] sessionId;

		public SshKeyDerivation(SharedSecret secret, byte[] exchangeHash, byte[] sessionId)
		{
			this.secret = secret;
			this.exchangeHash = exchangeHash;
			this.sessionId = sessionId;
		}

		public byte[] bsezc(char letter, int size)
		{
			byte[] key = this.secret.ComputeHash(this.exchangeHash, new byte[] { (byte)letter }, this.sessionId);
			while (key.Length < size)
			{
				byte[] next = this.secret.ComputeHash(this.exchangeHash, key);
				byte[] longer = new byte[key.Length + next.Length];
				key.CopyTo(longer, 0);
				next.CopyTo(longer, key.Length);
				key = longer;
			}
			byte[] result = new byte[size];
			Array.Copy(key, result, size);
			return result;
		}
	}
}
