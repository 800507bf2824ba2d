using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// A hash function, or with KeyMode HMAC and a key set, its HMAC; the work is done by .NET.
	/// </summary>
	public class HashingAlgorithm : IDisposable
	{
		private readonly HashingAlgorithmId algorithm;
		private HashingAlgorithmKeyMode keyMode;
		private byte[] key;

		public HashingAlgorithm(HashingAlgorithmId algorithm)
		{
			// This call is made only for its exception, so an unsupported id fails here with
			// NotSupportedException rather than at the first hash.
			GetName(algorithm);
			this.algorithm = algorithm;
		}

		public HashingAlgorithmId Algorithm
		{
			get { return this.algorithm; }
		}

		internal HashingAlgorithmKeyMode KeyMode
		{
			get { return this.keyMode; }
			set { this.keyMode = value; }
		}

		public void SetKey(byte[] key)
		{
			// This stores a copy, so later changes to the caller's array have no effect and
			// Dispose wipes only the copy. A null key throws NullReferenceException.
			this.key = (byte[])key.Clone();
		}

		public byte[] ComputeHash(byte[] data)
		{
			// A fresh transform per call keeps calls independent of each other. Null data throws
			// NullReferenceException.
			using (IHashTransform transform = this.CreateTransform())
			{
				transform.Process(data, 0, data.Length);
				return transform.GetHash();
			}
		}

		/// <summary>
		/// The caller owns the returned transform and must dispose it. In HMAC mode the key is read
		/// at this point.
		/// </summary>
		public IHashTransform CreateTransform()
		{
			HashAlgorithmName name = GetName(this.algorithm);
			if (this.keyMode == HashingAlgorithmKeyMode.HMAC)
			{
				if (this.key == null)
					throw new CryptographicException("The HMAC key is not set.");
				return new Transform(IncrementalHash.CreateHMAC(name, this.key));
			}
			return new Transform(IncrementalHash.CreateHash(name));
		}

		/// <summary>
		/// Tells whether the hash can be computed here; the weak MD5 and SHA-1 count only when
		/// allowWeak is set.
		/// </summary>
		internal static bool hzsuu(HashingAlgorithmId algorithm, bool allowWeak)
		{
			switch (algorithm)
			{
				case HashingAlgorithmId.SHA256:
				case HashingAlgorithmId.SHA384:
				case HashingAlgorithmId.SHA512:
					return true;
				case HashingAlgorithmId.SHA1:
				case HashingAlgorithmId.MD5:
					return allowWeak;
				// Keep these cases in line with GetName, or hzsuu could report true for an id
				// whose constructor throws.
				default:
					return false;
			}
		}

		private static HashAlgorithmName GetName(HashingAlgorithmId algorithm)
		{
			switch (algorithm)
			{
				case HashingAlgorithmId.SHA1:
					return HashAlgorithmName.SHA1;
				case HashingAlgorithmId.SHA256:
					return HashAlgorithmName.SHA256;
				case HashingAlgorithmId.SHA384:
					return HashAlgorithmName.SHA384;
				case HashingAlgorithmId.SHA512:
					return HashAlgorithmName.SHA512;
				case HashingAlgorithmId.MD5:
					return HashAlgorithmName.MD5;
				default:
					throw new NotSupportedException("Hashing algorithm " + algorithm + " is not supported.");
			}
		}

		/// <summary>
		/// Only the key copy is wiped, and transforms already created stay with their callers.
		/// Calling this again is harmless.
		/// </summary>
		public void Dispose()
		{
			if (this.key != null)
				Array.Clear(this.key, 0, this.key.Length);
		}

		private sealed class Transform : IHashTransform
		{
			private readonly IncrementalHash hash;

			public Transform(IncrementalHash hash)
			{
				this.hash = hash;
			}

			public int HashSize
			{
				// This is in bits, not bytes: SHA-256 gives 32 bytes, so 256.
				get { return this.hash.HashLengthInBytes * 8; }
			}

			public void Process(byte[] buffer, int offset, int count)
			{
				this.hash.AppendData(buffer, offset, count);
			}

			public byte[] GetHash()
			{
				// GetHashAndReset leaves the transform ready for new data, so it can be reused
				// after each hash.
				return this.hash.GetHashAndReset();
			}

			public void Reset()
			{
				this.hash.GetHashAndReset();
			}

			public void Dispose()
			{
				this.hash.Dispose();
			}
		}
	}
}
