using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Rebex.Net;

namespace jalleza
{
	/// <summary>
	/// An SSH cipher chosen by name, with its key and IV; fkyus and irkei build the packet codecs
	/// that use it. AES and 3DES run on .NET, the others on BouncyCastle.
	/// </summary>
	internal class SshCipherAlgorithm
	{
		internal enum CipherKind
		{
			Block,
			Stream,
			Gcm,
			ChaCha20Poly1305
		}

		/// <summary>
		/// Every cipher, most preferred first: name, algorithm, mode, key size, block size, IV
		/// size.
		/// </summary>
		internal static readonly object[][] Ciphers = new object[][]
		{
			new object[] { "chacha20-poly1305@openssh.com", SshEncryptionAlgorithm.Chacha20Poly1305, SshEncryptionMode.AEAD, 64, 8, 0 },
			new object[] { "aes256-gcm@openssh.com", SshEncryptionAlgorithm.AES, SshEncryptionMode.AEAD, 32, 16, 12 },
			new object[] { "aes128-gcm@openssh.com", SshEncryptionAlgorithm.AES, SshEncryptionMode.AEAD, 16, 16, 12 },
			new object[] { "aes256-ctr", SshEncryptionAlgorithm.AES, SshEncryptionMode.CTR, 32, 16, 16 },
			new object[] { "aes192-ctr", SshEncryptionAlgorithm.AES, SshEncryptionMode.CTR, 24, 16, 16 },
			new object[] { "aes128-ctr", SshEncryptionAlgorithm.AES, SshEncryptionMode.CTR, 16, 16, 16 },
			new object[] { "aes256-cbc", SshEncryptionAlgorithm.AES, SshEncryptionMode.CBC, 32, 16, 16 },
			new object[] { "aes192-cbc", SshEncryptionAlgorithm.AES, SshEncryptionMode.CBC, 24, 16, 16 },
			new object[] { "aes128-cbc", SshEncryptionAlgorithm.AES, SshEncryptionMode.CBC, 16, 16, 16 },
			new object[] { "twofish256-ctr", SshEncryptionAlgorithm.Twofish, SshEncryptionMode.CTR, 32, 16, 16 },
			new object[] { "twofish192-ctr", SshEncryptionAlgorithm.Twofish, SshEncryptionMode.CTR, 24, 16, 16 },
			new object[] { "twofish128-ctr", SshEncryptionAlgorithm.Twofish, SshEncryptionMode.CTR, 16, 16, 16 },
			new object[] { "twofish256-cbc", SshEncryptionAlgorithm.Twofish, SshEncryptionMode.CBC, 32, 16, 16 },
			new object[] { "twofish192-cbc", SshEncryptionAlgorithm.Twofish, SshEncryptionMode.CBC, 24, 16, 16 },
			new object[] { "twofish128-cbc", SshEncryptionAlgorithm.Twofish, SshEncryptionMode.CBC, 16, 16, 16 },
			new object[] { "twofish-cbc", SshEncryptionAlgorithm.Twofish, SshEncryptionMode.CBC, 32, 16, 16 },
			new object[] { "3des-ctr", SshEncryptionAlgorithm.TripleDES, SshEncryptionMode.CTR, 24, 8, 8 },
			new object[] { "3des-cbc", SshEncryptionAlgorithm.TripleDES, SshEncryptionMode.CBC, 24, 8, 8 },
			new object[] { "blowfish-ctr", SshEncryptionAlgorithm.Blowfish, SshEncryptionMode.CTR, 32, 8, 8 },
			new object[] { "blowfish-cbc", SshEncryptionAlgorithm.Blowfish, SshEncryptionMode.CBC, 16, 8, 8 },
			// RC4 has no mode; arcfour128 and arcfour256 drop the first 1536 bytes (RFC 4345).
			new object[] { "arcfour256", SshEncryptionAlgorithm.RC4, SshEncryptionMode.None, 32, 8, 0 },
			new object[] { "arcfour128", SshEncryptionAlgorithm.RC4, SshEncryptionMode.None, 16, 8, 0 },
			new object[] { "arcfour", SshEncryptionAlgorithm.RC4, SshEncryptionMode.None, 16, 8, 0 },
		};

		private readonly string name;
		private readonly SshEncryptionAlgorithm algorithm;
		private readonly SshEncryptionMode mode;
		private readonly int keySize;
		private readonly int blockSize;
		private readonly int ivSize;
		private byte[] key;
		private byte[] iv;

		/// <summary>
		/// The direction flag is not needed here: fkyus builds the encrypting codec and irkei the
		/// decrypting one.
		/// </summary>
		public SshCipherAlgorithm(string name, bool clientToServer, SshParameters parameters)
		{
			foreach (object[] cipher in Ciphers)
			{
				if ((string)cipher[0] == name && parameters.IsCipherEnabled((SshEncryptionAlgorithm)cipher[1], (SshEncryptionMode)cipher[2]))
				{
					this.name = name;
					this.algorithm = (SshEncryptionAlgorithm)cipher[1];
					this.mode = (SshEncryptionMode)cipher[2];
					this.keySize = (int)cipher[3];
					this.blockSize = (int)cipher[4];
					this.ivSize = (int)cipher[5];
				}
			}
		}

		/// <summary>
		/// The name, or null when the name is unknown or not enabled.
		/// </summary>
		public string ewuvn
		{
			get { return this.name; }
		}

		/// <summary>
		/// Authenticated encryption: the cipher needs no separate MAC.
		/// </summary>
		public bool ncxlh
		{
			get { return this.mode == SshEncryptionMode.AEAD; }
		}

		/// <summary>
		/// IV size in bytes.
		/// </summary>
		public int yxzjh
		{
			get { return this.ivSize; }
		}

		/// <summary>
		/// Key size in bytes.
		/// </summary>
		public int lcsnh
		{
			get { return this.keySize; }
		}

		public void agbya(byte[] iv)
		{
			this.iv = iv;
		}

		public void hgadn(byte[] key)
		{
			this.key = key;
		}

		/// <summary>
		/// The sending codec; it continues the sequence numbers of previous and compresses at the
		/// given zlib level when there is one.
		/// </summary>
		public PacketCodec fkyus(PacketCodec previous, SshMac mac, int? compressionLevel)
		{
			return new PacketCodec(previous, this, mac, true, compressionLevel.HasValue, compressionLevel.GetValueOrDefault());
		}

		/// <summary>
		/// The receiving codec; it continues the sequence numbers of previous.
		/// </summary>
		public PacketCodec irkei(PacketCodec previous, SshMac mac, bool compression)
		{
			return new PacketCodec(previous, this, mac, false, compression, 0);
		}

		internal int BlockSize
		{
			get { return this.blockSize; }
		}

		internal byte[] Key
		{
			get { return this.key; }
		}

		internal byte[] IV
		{
			get { return this.iv; }
		}

		internal CipherKind Kind
		{
			get
			{
				if (this.algorithm == SshEncryptionAlgorithm.Chacha20Poly1305)
					return CipherKind.ChaCha20Poly1305;
				if (this.mode == SshEncryptionMode.AEAD)
					return CipherKind.Gcm;
				return this.algorithm == SshEncryptionAlgorithm.RC4 ? CipherKind.Stream : CipherKind.Block;
			}
		}

		public override string ToString()
		{
			return this.name;
		}

		/// <summary>
		/// Encrypts or decrypts in place, keeping the cipher state from call to call as SSH
		/// chains it over all packets of a direction.
		/// </summary>
		internal Action<byte[], int, int> CreateTransform(bool encrypt)
		{
			switch (this.algorithm)
			{
				case SshEncryptionAlgorithm.RC4:
					RC4Engine rc4 = new RC4Engine();
					rc4.Init(encrypt, new KeyParameter(this.key));
					if (this.name != "arcfour")
					{
						byte[] discard = new byte[1536];
						rc4.ProcessBytes(discard, 0, discard.Length, discard, 0);
					}
					return (data, offset, count) => rc4.ProcessBytes(data, offset, count, data, offset);
				case SshEncryptionAlgorithm.Blowfish:
					return CreateTransform(new BlowfishEngine(), encrypt);
				case SshEncryptionAlgorithm.Twofish:
					return CreateTransform(new TwofishEngine(), encrypt);
			}
			SymmetricAlgorithm cipher = this.algorithm == SshEncryptionAlgorithm.AES ? (SymmetricAlgorithm)Aes.Create() : TripleDES.Create();
			cipher.Key = this.key;
			cipher.Padding = PaddingMode.None;
			ICryptoTransform transform;
			if (this.mode == SshEncryptionMode.CBC)
			{
				cipher.Mode = CipherMode.CBC;
				cipher.IV = this.iv;
				transform = encrypt ? cipher.CreateEncryptor() : cipher.CreateDecryptor();
				return (data, offset, count) => transform.TransformBlock(data, offset, count, data, offset);
			}
			// CTR: the IV is a big-endian counter whose encryption gives the key stream.
			cipher.Mode = CipherMode.ECB;
			transform = cipher.CreateEncryptor();
			byte[] counter = (byte[])this.iv.Clone();
			byte[] stream = new byte[this.blockSize];
			int used = this.blockSize;
			return (data, offset, count) =>
			{
				for (int i = 0; i < count; i++)
				{
					if (used == stream.Length)
					{
						transform.TransformBlock(counter, 0, counter.Length, stream, 0);
						for (int j = counter.Length - 1; j >= 0 && ++counter[j] == 0; j--)
						{
						}
						used = 0;
					}
					data[offset + i] ^= stream[used++];
				}
			};
		}

		private Action<byte[], int, int> CreateTransform(IBlockCipher engine, bool encrypt)
		{
			IBlockCipher cipher;
			if (this.mode == SshEncryptionMode.CBC)
			{
				cipher = new CbcBlockCipher(engine);
				cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(this.key), this.iv));
			}
			else
			{
				cipher = new SicBlockCipher(engine);
				cipher.Init(true, new ParametersWithIV(new KeyParameter(this.key), this.iv));
			}
			return (data, offset, count) =>
			{
				for (int i = 0; i < count; i += this.blockSize)
					cipher.ProcessBlock(data, offset + i, data, offset + i);
			};
		}
	}
}
