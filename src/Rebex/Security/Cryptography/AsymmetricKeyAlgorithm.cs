using System;
using System.Numerics;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Key agreement: finite-field Diffie-Hellman, ECDH on the NIST curves and secp256k1 through
	/// .NET, and X25519 (curve "1.3.101.110") through BouncyCastle. ckacs gives the own public
	/// value, sobpd the shared secret as an unsigned big-endian number without leading zeros.
	/// </summary>
	public class AsymmetricKeyAlgorithm : IDisposable
	{
		private const string X25519Oid = "1.3.101.110";
		private const string Ed25519Oid = "1.3.101.112";

		private AsymmetricKeyAlgorithmId algorithm;
		private BigInteger prime;
		private BigInteger generator;
		private BigInteger privateValue;
		private ECDiffieHellman ecdh;
		private X25519PrivateKeyParameters x25519;
		private int keySize;

		public AsymmetricKeyAlgorithm()
		{
		}

		public int KeySize
		{
			get { return this.keySize; }
		}

		/// <summary>
		/// Imports a Diffie-Hellman group; without a private value X a fresh one is chosen.
		/// </summary>
		public void ImportKey(DiffieHellmanParameters parameters)
		{
			if (parameters.P == null || parameters.G == null)
				throw new CryptographicException("Diffie-Hellman prime and generator are required.");
			BigInteger p = ToInteger(parameters.P);
			BigInteger g = ToInteger(parameters.G);
			if (p < 7 || g < 2 || g > p - 2)
				throw new CryptographicException("Invalid Diffie-Hellman parameters.");
			BigInteger x;
			if (parameters.X != null)
			{
				x = ToInteger(parameters.X);
			}
			else
			{
				// 1 < x < p - 1, at most 512 bits: twice the strength of the largest cipher key
				// (RFC 4419 section 6.2), which keeps the large groups fast.
				byte[] random = CryptoHelper.GetRandomBytes(Math.Min(parameters.P.Length + 8, 64));
				x = ToInteger(random) % (p - 3) + 2;
			}
			this.algorithm = AsymmetricKeyAlgorithmId.DiffieHellman;
			this.prime = p;
			this.generator = g;
			this.privateValue = x;
			this.keySize = (int)p.GetBitLength();
		}

		/// <summary>
		/// Generates an ECDH key on the curve given by its OID.
		/// </summary>
		public void GenerateKey(AsymmetricKeyAlgorithmId algorithm, string curve)
		{
			if (algorithm != AsymmetricKeyAlgorithmId.ECDH)
				throw new NotSupportedException("Only ECDH keys can be generated here.");
			if (curve == X25519Oid)
			{
				this.x25519 = new X25519PrivateKeyParameters(new SecureRandom());
				this.keySize = 256;
			}
			else
			{
				this.ecdh = ECDiffieHellman.Create(ECCurve.CreateFromValue(curve));
				this.keySize = this.ecdh.KeySize;
			}
			this.algorithm = algorithm;
		}

		/// <summary>
		/// Own public value: the DH value g^x mod p, an uncompressed EC point, or an X25519 key.
		/// </summary>
		internal byte[] ckacs()
		{
			if (this.x25519 != null)
				return this.x25519.GeneratePublicKey().GetEncoded();
			if (this.ecdh != null)
			{
				ECParameters parameters = this.ecdh.ExportParameters(false);
				int size = (this.keySize + 7) / 8;
				byte[] point = new byte[1 + 2 * size];
				point[0] = 4;
				parameters.Q.X.CopyTo(point, 1 + size - parameters.Q.X.Length);
				parameters.Q.Y.CopyTo(point, 1 + 2 * size - parameters.Q.Y.Length);
				return point;
			}
			return ToBytes(BigInteger.ModPow(this.generator, this.privateValue, this.prime));
		}

		/// <summary>
		/// Shared secret with the peer's public value.
		/// </summary>
		internal byte[] sobpd(byte[] peerPublicValue)
		{
			byte[] secret;
			if (this.x25519 != null)
			{
				if (peerPublicValue.Length != X25519PublicKeyParameters.KeySize)
					throw new CryptographicException("Invalid X25519 public key.");
				secret = new byte[X25519PrivateKeyParameters.SecretSize];
				// Throws when the result is all zeros (a small-order peer key).
				this.x25519.GenerateSecret(new X25519PublicKeyParameters(peerPublicValue), secret, 0);
			}
			else if (this.ecdh != null)
			{
				int size = (this.keySize + 7) / 8;
				if (peerPublicValue.Length != 1 + 2 * size || peerPublicValue[0] != 4)
					throw new CryptographicException("Invalid elliptic curve point.");
				ECParameters parameters = new ECParameters();
				parameters.Curve = this.ecdh.ExportParameters(false).Curve;
				parameters.Q.X = new ReadOnlySpan<byte>(peerPublicValue, 1, size).ToArray();
				parameters.Q.Y = new ReadOnlySpan<byte>(peerPublicValue, 1 + size, size).ToArray();
				using (ECDiffieHellman peer = ECDiffieHellman.Create(parameters))
				{
					secret = this.ecdh.DeriveRawSecretAgreement(peer.PublicKey);
				}
			}
			else
			{
				BigInteger e = ToInteger(peerPublicValue);
				if (e <= 1 || e >= this.prime - 1)
					throw new CryptographicException("Invalid Diffie-Hellman public value.");
				secret = ToBytes(BigInteger.ModPow(e, this.privateValue, this.prime));
			}
			return ToBytes(ToInteger(secret));
		}

		/// <summary>
		/// Fixed groups by their number: 2 (RFC 2409, the one SSH calls group1) and 14 to 18
		/// (RFC 3526).
		/// </summary>
		internal static DiffieHellmanParameters bcvbw(int group)
		{
			switch (group)
			{
				case 2:
					return FromGroup(DHStandardGroups.rfc2409_1024);
				case 14:
					return FromGroup(DHStandardGroups.rfc3526_2048);
				case 15:
					return FromGroup(DHStandardGroups.rfc3526_3072);
				case 16:
					return FromGroup(DHStandardGroups.rfc3526_4096);
				case 17:
					return FromGroup(DHStandardGroups.rfc3526_6144);
				case 18:
					return FromGroup(DHStandardGroups.rfc3526_8192);
				default:
					throw new NotSupportedException("Unknown Diffie-Hellman group " + group + ".");
			}
		}

		/// <summary>
		/// A group with a safe prime of the given size. Sizes that an RFC 2409/3526 group has take
		/// that group; any other size is searched for, which takes long for large sizes.
		/// </summary>
		public static DiffieHellmanParameters GenerateDiffieHellmanParameters(int keySize)
		{
			switch (keySize)
			{
				case 1024:
					return bcvbw(2);
				case 1536:
					return FromGroup(DHStandardGroups.rfc3526_1536);
				case 2048:
					return bcvbw(14);
				case 3072:
					return bcvbw(15);
				case 4096:
					return bcvbw(16);
			}
			DHParametersGenerator generator = new DHParametersGenerator();
			generator.Init(keySize, 80, new SecureRandom());
			return FromGroup(generator.GenerateParameters());
		}

		/// <summary>
		/// Tells whether keys of this kind and curve can be used here.
		/// </summary>
		public static bool IsSupported(AsymmetricKeyAlgorithmId algorithm, string curve, int keySize)
		{
			switch (algorithm)
			{
				case AsymmetricKeyAlgorithmId.RSA:
				case AsymmetricKeyAlgorithmId.DSA:
				case AsymmetricKeyAlgorithmId.DiffieHellman:
					return true;
				case AsymmetricKeyAlgorithmId.EdDsa:
					return curve == Ed25519Oid;
				case AsymmetricKeyAlgorithmId.ECDH:
					if (curve == X25519Oid)
						return true;
					goto case AsymmetricKeyAlgorithmId.ECDsa;
				case AsymmetricKeyAlgorithmId.ECDsa:
					try
					{
						using (ECDsa key = ECDsa.Create(ECCurve.CreateFromValue(curve)))
							return true;
					}
					catch (Exception)
					{
						return false;
					}
				default:
					return false;
			}
		}

		public void Dispose()
		{
			if (this.ecdh != null)
				this.ecdh.Dispose();
			this.ecdh = null;
			this.x25519 = null;
			this.privateValue = BigInteger.Zero;
		}

		private static DiffieHellmanParameters FromGroup(Org.BouncyCastle.Crypto.Parameters.DHParameters group)
		{
			DiffieHellmanParameters parameters = new DiffieHellmanParameters();
			parameters.P = group.P.ToByteArrayUnsigned();
			parameters.G = group.G.ToByteArrayUnsigned();
			return parameters;
		}

		private static BigInteger ToInteger(byte[] value)
		{
			return new BigInteger(value, true, true);
		}

		private static byte[] ToBytes(BigInteger value)
		{
			return value.ToByteArray(true, true);
		}
	}
}
