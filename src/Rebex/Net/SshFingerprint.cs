using System;
using System.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// The SHA-256 fingerprint of a public key blob, written as OpenSSH shows it.
	/// </summary>
	public class SshFingerprint
	{
		private readonly byte[] hash;

		internal SshFingerprint(byte[] publicKeyBlob)
		{
			this.hash = SHA256.HashData(publicKeyBlob);
		}

		public override string ToString()
		{
			return "SHA256:" + Convert.ToBase64String(this.hash).TrimEnd('=');
		}
	}
}
