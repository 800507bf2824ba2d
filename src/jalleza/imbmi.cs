/*
 * Derives TLS and SSL 3.0 secrets and MACs. A master-secret deriver either runs the TLS PRF over a
 * pre-master secret it holds or hands the inputs to a key-material deriver. TlsPrf prefixes the
 * seed with the label and then either drives one P_hash stream or XORs an MD5 and a SHA-1 stream
 * for MD5SHA1. TlsPHash chains HMAC outputs to produce bytes on demand, and Ssl3KeyDerivation does
 * the same with nested SHA-1 and MD5 rounds. Ssl3Mac computes the SSL 3.0 padded MAC, with key and
 * pad hashed either before the data or appended when the hash is finished.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace jalleza
{
	/// <summary>
	/// Common contract for turning a handshake seed into a master secret; Dispose releases whatever
	/// secret the implementation holds.
	/// </summary>
	internal abstract class MasterSecretDeriver : IDisposable
	{
		public const string MasterSecretLabel = "master secret";

		public const string ExtendedMasterSecretLabel = "extended master secret";

		protected const int Tls12Version = 771;

		public abstract byte[] DeriveMasterSecret(Rebex.Net.TlsProtocol version, string labelPrefix, Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm, byte[] seed);

		public abstract void Dispose();
	}
	internal class PreMasterSecretDeriver : MasterSecretDeriver
	{
		private readonly byte[] preMasterSecret;

		public byte[] PreMasterSecret => preMasterSecret;

		public PreMasterSecretDeriver(byte[] preMasterSecret)
		{
			this.preMasterSecret = preMasterSecret;
		}

		public override byte[] DeriveMasterSecret(Rebex.Net.TlsProtocol version, string labelPrefix, Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm, byte[] seed)
		{
			// Versions below TLS 1.2 ignore the requested hash and use the combined MD5/SHA-1 PRF.
			if ((int)version < Tls12Version)
			{
				hashAlgorithm = Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1;
			}
			TlsPrf prf = new TlsPrf(hashAlgorithm, preMasterSecret, labelPrefix, seed);
			try
			{
				// The result is 48 bytes long, and the finally block resets the PRF streams even
				// when generation throws.
				return prf.GetBytes(48);
			}
			finally
			{
				prf.Reset();
			}
		}

		public override void Dispose()
		{
			// The constructor stores the caller's array without copying it, so disposing zeroes
			// the caller's pre-master secret too.
			Array.Clear(preMasterSecret, 0, preMasterSecret.Length);
		}
	}
	internal class KeyMaterialMasterSecretDeriver : MasterSecretDeriver
	{
		private readonly Rebex.Security.Cryptography.KeyMaterialDeriver inner;

		public KeyMaterialMasterSecretDeriver(Rebex.Security.Cryptography.KeyMaterialDeriver inner)
		{
			this.inner = inner;
		}

		public override byte[] DeriveMasterSecret(Rebex.Net.TlsProtocol version, string labelPrefix, Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm, byte[] seed)
		{
			Rebex.Security.Cryptography.KeyDerivationParameters keyDerivationParameters = new Rebex.Security.Cryptography.KeyDerivationParameters();
			keyDerivationParameters.KeyDerivationFunction = "TLS_PRF";
			keyDerivationParameters.xvowu = (int)version;
			keyDerivationParameters.whgrf = seed;
			keyDerivationParameters.rwsvd = Rebex.EncodingTools.ASCII.GetBytes(labelPrefix);
			// The hash choice is passed only for TLS 1.2 and later; earlier versions leave it
			// unset in the parameters.
			if ((int)version >= Tls12Version)
			{
				keyDerivationParameters.HashAlgorithm = SftpHashAlgorithms.aqxrx(hashAlgorithm.ToString());
			}
			return inner.DeriveKeyMaterial(keyDerivationParameters);
		}

		public override void Dispose()
		{
			inner.Dispose();
		}
	}
	/// <summary>
	/// HMAC-based expansion: Reset sets A to label plus seed, and each pass of GetBytes computes A
	/// = HMAC(A) and appends HMAC(A + label + seed), one hash size at a time.
	/// </summary>
	internal class TlsPHash : System.Security.Cryptography.DeriveBytes
	{
		private Rebex.Security.Cryptography.IHashTransform hmac;

		private byte[] labelSeed;

		private byte[] currentA;

		private miibq output;

		public TlsPHash(Rebex.Security.Cryptography.HashingAlgorithmId alg, byte[] secret, byte[] label_seed)
		{
			Rebex.Security.Cryptography.HashingAlgorithm hashingAlgorithm = new Rebex.Security.Cryptography.HashingAlgorithm(alg);
			hashingAlgorithm.KeyMode = Rebex.Security.Cryptography.HashingAlgorithmKeyMode.HMAC;
			hashingAlgorithm.SetKey(secret);
			hmac = hashingAlgorithm.CreateTransform();
			labelSeed = label_seed;
			output = new miibq();
			Reset();
		}

		public override void Reset()
		{
			output.lnyaa();
			currentA = labelSeed;
		}

		public override byte[] GetBytes(int count)
		{
			// Whole blocks are generated until enough bytes exist; for example, SHA-256 needs two
			// 32-byte blocks for a 48-byte request.
			while (output.Length < count)
			{
				Rebex.Security.Cryptography.IHashTransform hashTransform = hmac;
				byte[] bufferIn = currentA;
				int ibStart = 0;
				int cbSize = currentA.Length;
				hashTransform.Process(bufferIn, ibStart, cbSize);
				// Each GetHash is followed by Reset so that the next HMAC under the same key
				// starts from empty input.
				currentA = hmac.GetHash();
				hmac.Reset();
				hmac.Process(currentA, 0, currentA.Length);
				hmac.Process(labelSeed, 0, labelSeed.Length);
				byte[] hash = hmac.GetHash();
				hmac.Reset();
				output.Write(hash, 0, hash.Length);
			}
			byte[] result = output.zlzbf(0, count);
			output.wadtu(count);
			return result;
		}

		public void Release()
		{
			hmac.Dispose();
			currentA = null;
			labelSeed = null;
		}
	}
	internal class TlsPrf : System.Security.Cryptography.DeriveBytes
	{
		private const Rebex.Security.Cryptography.HashingAlgorithmId PrfMd5Algorithm = (Rebex.Security.Cryptography.HashingAlgorithmId)65543;

		private Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm;

		private TlsPHash singleHash;

		private TlsPHash md5Hash;

		private TlsPHash sha1Hash;

		/// <summary>
		/// For MD5SHA1 both streams are reset, the SHA-1 one after the switch; other algorithms
		/// reset only the single stream, and only if it was built.
		/// </summary>
		public override void Reset()
		{
			switch (hashAlgorithm)
			{
			case Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1:
				md5Hash.Reset();
				break;
			default:
				if (singleHash != null)
				{
					singleHash.Reset();
				}
				return;
			}
			sha1Hash.Reset();
		}

		public override byte[] GetBytes(int cb)
		{
			switch (hashAlgorithm)
			{
			default:
				return singleHash.GetBytes(cb);
			case Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1:
			{
				// Both streams yield the same number of bytes, so the XOR below walks them in
				// step.
				byte[] bytes = md5Hash.GetBytes(cb);
				byte[] bytes2 = sha1Hash.GetBytes(cb);
				byte[] array = new byte[cb];
				for (int i = 0; i < cb; i++)
				{
					array[i] = (byte)(bytes[i] ^ bytes2[i]);
				}
				return array;
			}
			}
		}

		public TlsPrf(Rebex.Security.Certificates.SignatureHashAlgorithm alg, byte[] secret, string label, byte[] seed)
		{
			hashAlgorithm = alg;
			byte[] bytes = Rebex.EncodingTools.ASCII.GetBytes(label);
			// Label bytes come first, then the seed; every stream keeps reusing this concatenation
			// as its fixed input.
			byte[] array = new byte[bytes.Length + seed.Length];
			Array.Copy(bytes, 0, array, 0, bytes.Length);
			Array.Copy(seed, 0, array, bytes.Length, seed.Length);
			switch (hashAlgorithm)
			{
			// Only SHA-256, SHA-384, SHA-512 and MD5SHA1 are accepted; any other value throws a
			// TLS internal error.
			default:
				throw new Rebex.Net.TlsException(xsgpt.InternalError, "Unsupported algorithm.");
			case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256:
				singleHash = new TlsPHash(Rebex.Security.Cryptography.HashingAlgorithmId.SHA256, secret, array);
				break;
			case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA384:
				singleHash = new TlsPHash(Rebex.Security.Cryptography.HashingAlgorithmId.SHA384, secret, array);
				break;
			case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512:
				singleHash = new TlsPHash(Rebex.Security.Cryptography.HashingAlgorithmId.SHA512, secret, array);
				break;
			case Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1:
			{
				// The secret is split into two halves, rounded up, so an odd length shares its
				// middle byte: 48 bytes gives 0-23 and 24-47, and 47 bytes gives 0-23 and 23-46.
				int num = (secret.Length + 1) / 2;
				byte[] array2 = new byte[num];
				byte[] array3 = new byte[num];
				Array.Copy(secret, 0, array2, 0, num);
				Array.Copy(secret, secret.Length - num, array3, 0, num);
				md5Hash = new TlsPHash(PrfMd5Algorithm, array2, array);
				sha1Hash = new TlsPHash(Rebex.Security.Cryptography.HashingAlgorithmId.SHA1, array3, array);
				break;
			}
			}
		}

		public void Release()
		{
		}
	}
	/// <summary>
	/// Each round hashes round-many copies of one prefix byte, then the secret and the seed, with
	/// SHA-1. It then takes MD5 over the secret and that SHA-1 digest and adds the 16-byte result
	/// to the output.
	/// </summary>
	internal class Ssl3KeyDerivation : System.Security.Cryptography.DeriveBytes
	{
		private Rebex.Security.Cryptography.IHashTransform md5;

		private Rebex.Security.Cryptography.IHashTransform sha1;

		private byte[] secret;

		private byte[] seed;

		private miibq output = new miibq();

		private int round;

		private byte[] prefix;

		public Ssl3KeyDerivation(byte[] secret, byte[] seed)
		{
			this.secret = secret;
			this.seed = seed;
			md5 = new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.MD5).CreateTransform();
			sha1 = new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.SHA1).CreateTransform();
			// There is room for 26 prefix bytes, one more per round, which covers 26 rounds or 416
			// output bytes between resets.
			prefix = new byte[26];
			Reset();
		}

		public override void Reset()
		{
			output.lnyaa();
			round = 1;
		}

		public override byte[] GetBytes(int count)
		{
			while (output.Length < count)
			{
				for (int i = 0; i < round; i++)
				{
					// Round 1 writes one byte of 65, round 2 writes two bytes of 66, and so on.
					prefix[i] = (byte)(64 + round);
				}
				sha1.Reset();
				sha1.Process(prefix, 0, round);
				sha1.Process(secret, 0, secret.Length);
				sha1.Process(seed, 0, seed.Length);
				md5.Reset();
				md5.Process(secret, 0, secret.Length);
				md5.Process(sha1.GetHash(), 0, 20);
				output.Write(md5.GetHash(), 0, 16);
				round++;
			}
			byte[] result = output.zlzbf(0, count);
			output.wadtu(count);
			return result;
		}

		public void Release()
		{
		}
	}
	/// <summary>
	/// SSL 3.0 style MAC computed as hash(key + outer pad + hash(key + inner pad + data)); the
	/// inner hash is created lazily on the first Process.
	/// </summary>
	internal class Ssl3Mac : Rebex.Security.Cryptography.IHashTransform, System.IDisposable
	{
		private Rebex.Security.Cryptography.IHashTransform innerHash;

		private Rebex.Security.Cryptography.HashingAlgorithmId algorithm;

		private byte[] innerPad;

		private byte[] outerPad;

		private ozawj mode;

		private byte[] key;

		private int hashSize;

		public int HashSize
		{
			get
			{
				return hashSize;
			}
			private set
			{
				hashSize = value;
			}
		}

		public Ssl3Mac(Rebex.Security.Cryptography.HashingAlgorithmId alg, ozawj type)
			: this(alg, null, type)
		{
		}

		public Ssl3Mac(Rebex.Security.Cryptography.HashingAlgorithmId alg, byte[] rgbKey, ozawj type)
		{
			int num;
			switch (alg)
			{
			case Rebex.Security.Cryptography.HashingAlgorithmId.SHA1:
				// Pads are 40 bytes for SHA-1 and 48 for MD5, and HashSize is given in bits.
				num = 40;
				HashSize = 160;
				break;
			case Rebex.Security.Cryptography.HashingAlgorithmId.MD5:
				num = 48;
				HashSize = 128;
				break;
			default:
				throw new System.ArgumentException("Unsupported algorithm.");
			}
			algorithm = alg;
			mode = type;
			innerPad = new byte[num];
			outerPad = new byte[num];
			for (int i = 0; i < num; i++)
			{
				// Inner pad bytes are 0x36 and outer pad bytes are 0x5C.
				innerPad[i] = 54;
				outerPad[i] = 92;
			}
			if (rgbKey != null)
			{
				key = (byte[])rgbKey.Clone();
				return;
			}
			// Without a supplied key a random 64-byte key is generated, so another instance cannot
			// reproduce this MAC.
			System.Security.Cryptography.RandomNumberGenerator randomNumberGenerator = Rebex.Security.Cryptography.CryptoHelper.CreateRandomNumberGenerator();
			key = new byte[64];
			randomNumberGenerator.GetBytes(key);
		}

		public void Reset()
		{
			// Dropping the inner hash makes the next Process begin a new MAC, re-adding the prefix
			// in default mode.
			innerHash = null;
		}

		public void Process(byte[] array, int ibStart, int cbSize)
		{
			if (innerHash == null)
			{
				innerHash = new Rebex.Security.Cryptography.HashingAlgorithm(algorithm).CreateTransform();
				// In default mode key and inner pad come before the data; in the other mode
				// FinishHash appends them after it.
				if (mode == default(ozawj))
				{
					innerHash.Process(key, 0, key.Length);
					innerHash.Process(innerPad, 0, innerPad.Length);
				}
			}
			innerHash.Process(array, ibStart, cbSize);
		}

		public byte[] GetHash()
		{
			return FinishHash(innerHash);
		}

		public byte[] FinishHash(Rebex.Security.Cryptography.IHashTransform innerTransform)
		{
			if (mode != default(ozawj))
			{
				innerTransform.Process(key, 0, key.Length);
				innerTransform.Process(innerPad, 0, innerPad.Length);
			}
			// The outer hash is always a fresh transform and is disposed before returning; the
			// inner transform passed in is not disposed here.
			Rebex.Security.Cryptography.IHashTransform hashTransform = new Rebex.Security.Cryptography.HashingAlgorithm(algorithm).CreateTransform();
			hashTransform.Process(key, 0, key.Length);
			hashTransform.Process(outerPad, 0, outerPad.Length);
			byte[] array2 = innerTransform.GetHash();
			hashTransform.Process(array2, 0, array2.Length);
			byte[] array = hashTransform.GetHash();
			hashTransform.Dispose();
			return array;
		}

		public void Dispose()
		{
			// An inner hash exists only after Process has run since construction or the last
			// Reset.
			if (innerHash != null)
			{
				innerHash.Dispose();
			}
		}
	}
}
