using Rebex.Security.Cryptography;

namespace jalleza
{
	/// <summary>
	/// An SSH MAC: HMAC over the sequence number and the packet. The "-etm@openssh.com" forms
	/// cover the encrypted packet, the others the plain one (RFC 4253 section 6.4).
	/// </summary>
	internal class SshMac
	{
		private const string EncryptThenMacSuffix = "-etm@openssh.com";

		private readonly string name;
		private readonly HashingAlgorithmId hashAlgorithm;
		private readonly int keySize;
		private IHashTransform transform;

		private SshMac(string name, HashingAlgorithmId hashAlgorithm, int keySize)
		{
			this.name = name;
			this.hashAlgorithm = hashAlgorithm;
			this.keySize = keySize;
		}

		/// <summary>
		/// The MAC of the given name, or null for an unknown name.
		/// </summary>
		public static SshMac tkokd(string name)
		{
			string baseName = name;
			if (name != null && name.EndsWith(EncryptThenMacSuffix, System.StringComparison.Ordinal))
				baseName = name.Substring(0, name.Length - EncryptThenMacSuffix.Length);
			switch (baseName)
			{
				case "hmac-sha1":
					return new SshMac(name, HashingAlgorithmId.SHA1, 20);
				case "hmac-sha2-256":
					return new SshMac(name, HashingAlgorithmId.SHA256, 32);
				case "hmac-sha2-512":
					return new SshMac(name, HashingAlgorithmId.SHA512, 64);
				default:
					return null;
			}
		}

		/// <summary>
		/// Key size in bytes.
		/// </summary>
		public int neezg
		{
			get { return this.keySize; }
		}

		/// <summary>
		/// Sets the key.
		/// </summary>
		public byte[] suobd
		{
			set
			{
				using (HashingAlgorithm hmac = new HashingAlgorithm(this.hashAlgorithm))
				{
					hmac.KeyMode = HashingAlgorithmKeyMode.HMAC;
					hmac.SetKey(value);
					this.transform = hmac.CreateTransform();
				}
			}
		}

		internal string Name
		{
			get { return this.name; }
		}

		internal bool EncryptThenMac
		{
			get { return this.name.EndsWith(EncryptThenMacSuffix, System.StringComparison.Ordinal); }
		}

		/// <summary>
		/// Length of the MAC in bytes.
		/// </summary>
		internal int Length
		{
			get { return this.keySize; }
		}

		/// <summary>
		/// MAC of uint32 sequenceNumber || data[offset..offset+count).
		/// </summary>
		internal byte[] Compute(uint sequenceNumber, byte[] data, int offset, int count)
		{
			byte[] sequence = new byte[] { (byte)(sequenceNumber >> 24), (byte)(sequenceNumber >> 16), (byte)(sequenceNumber >> 8), (byte)sequenceNumber };
			this.transform.Process(sequence, 0, 4);
			this.transform.Process(data, offset, count);
			return this.transform.GetHash();
		}
	}
}
