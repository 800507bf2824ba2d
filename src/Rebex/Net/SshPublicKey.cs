using System;
using System.Security.Cryptography;
using jalleza;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// A public key from an SSH public key blob (RFC 4253 section 6.6), or from an X.509
	/// certificate; verifies SSH signatures made with its private key.
	/// </summary>
	public class SshPublicKey
	{
		/// <summary>
		/// The elliptic curves: host key algorithm, name in SSH, curve OID.
		/// </summary>
		internal static readonly object[][] Curves = new object[][]
		{
			new object[] { SshHostKeyAlgorithm.ECDsaNistP256, "nistp256", "1.2.840.10045.3.1.7" },
			new object[] { SshHostKeyAlgorithm.ECDsaNistP384, "nistp384", "1.3.132.0.34" },
			new object[] { SshHostKeyAlgorithm.ECDsaNistP521, "nistp521", "1.3.132.0.35" },
			new object[] { SshHostKeyAlgorithm.ECDsaSecp256k1, "1.3.132.0.10", "1.3.132.0.10" },
		};

		private readonly byte[] blob;
		private readonly SshHostKeyAlgorithm algorithm;
		private readonly AsymmetricAlgorithm key;
		private readonly Ed25519PublicKeyParameters ed25519;
		private readonly Certificate certificate;

		public SshPublicKey(byte[] blob)
		{
			this.blob = (byte[])blob.Clone();
			SshBuffer reader = new SshBuffer(this.blob);
			string type = reader.dmwvr();
			// Every RSA signature name shares the key type "ssh-rsa".
			this.algorithm = rysnr(type) != SshHostKeyAlgorithm.RSA || type == "ssh-rsa" ? rysnr(type) : SshHostKeyAlgorithm.None;
			switch (this.algorithm)
			{
				case SshHostKeyAlgorithm.RSA:
					RSAParameters rsa = new RSAParameters();
					rsa.Exponent = reader.sxkkl();
					rsa.Modulus = reader.sxkkl();
					this.key = RSA.Create(rsa);
					break;
				case SshHostKeyAlgorithm.DSS:
					DSAParameters dsa = new DSAParameters();
					dsa.P = reader.sxkkl();
					dsa.Q = Pad(reader.sxkkl(), 20);
					dsa.G = Pad(reader.sxkkl(), dsa.P.Length);
					dsa.Y = Pad(reader.sxkkl(), dsa.P.Length);
					this.key = DSA.Create(dsa);
					break;
				case SshHostKeyAlgorithm.ED25519:
					this.ed25519 = new Ed25519PublicKeyParameters(reader.ltvsr());
					break;
				case SshHostKeyAlgorithm.None:
				case SshHostKeyAlgorithm.Certificate:
					throw new CryptographicException("Unsupported public key type '" + type + "'.");
				default:
					object[] curve = GetCurve(this.algorithm);
					if (reader.dmwvr() != (string)curve[1])
						throw new CryptographicException("Elliptic curve does not match the key type.");
					byte[] point = reader.ltvsr();
					int size = (point.Length - 1) / 2;
					if (point.Length != 1 + 2 * size || point[0] != 4)
						throw new CryptographicException("Invalid elliptic curve point.");
					ECParameters ec = new ECParameters();
					ec.Curve = ECCurve.CreateFromValue((string)curve[2]);
					ec.Q.X = new ReadOnlySpan<byte>(point, 1, size).ToArray();
					ec.Q.Y = new ReadOnlySpan<byte>(point, 1 + size, size).ToArray();
					this.key = ECDsa.Create(ec);
					break;
			}
		}

		private SshPublicKey(byte[] blob, Certificate certificate)
		{
			this.blob = blob;
			this.certificate = certificate;
			this.key = certificate.GetPublicKeyAlgorithm();
			switch (certificate.KeyAlgorithm)
			{
				case Rebex.Security.Certificates.KeyAlgorithm.RSA:
					this.algorithm = SshHostKeyAlgorithm.RSA;
					break;
				case Rebex.Security.Certificates.KeyAlgorithm.DSA:
					this.algorithm = SshHostKeyAlgorithm.DSS;
					break;
				case Rebex.Security.Certificates.KeyAlgorithm.ECDsa:
					foreach (object[] curve in Curves)
					{
						if ((string)curve[2] == certificate.GetCurveName())
							this.algorithm = (SshHostKeyAlgorithm)curve[0];
					}
					break;
			}
			if (this.key == null || this.algorithm == SshHostKeyAlgorithm.None)
				throw new CryptographicException("Unsupported certificate key.");
		}

		/// <summary>
		/// The key of an "x509v3-*" blob: the certificate chain of RFC 6187 or, for the
		/// "x509v3-sign-*" names, one DER certificate. Null when the blob holds no certificate.
		/// </summary>
		internal static SshPublicKey tolhu(byte[] blob, string algorithm)
		{
			byte[] certificate = blob;
			if (!algorithm.StartsWith("x509v3-sign-", StringComparison.Ordinal))
			{
				SshBuffer reader = new SshBuffer(blob);
				if (reader.dmwvr() != algorithm || reader.obqvw() < 1)
					return null;
				certificate = reader.ltvsr();
			}
			return new SshPublicKey((byte[])blob.Clone(), new Certificate(certificate));
		}

		/// <summary>
		/// The kind of key a host key or signature algorithm name uses; Certificate for the
		/// "x509v3-*" names and None for unknown ones.
		/// </summary>
		internal static SshHostKeyAlgorithm rysnr(string algorithm)
		{
			switch (algorithm)
			{
				case "ssh-rsa":
				case "rsa-sha2-256":
				case "rsa-sha2-512":
				case "ssh-rsa-sha256@ssh.com":
					return SshHostKeyAlgorithm.RSA;
				case "ssh-dss":
					return SshHostKeyAlgorithm.DSS;
				case "ssh-ed25519":
					return SshHostKeyAlgorithm.ED25519;
			}
			if (algorithm == null)
				return SshHostKeyAlgorithm.None;
			if (algorithm.StartsWith("x509v3-", StringComparison.Ordinal))
				return SshHostKeyAlgorithm.Certificate;
			foreach (object[] curve in Curves)
			{
				if (algorithm == "ecdsa-sha2-" + (string)curve[1])
					return (SshHostKeyAlgorithm)curve[0];
			}
			return SshHostKeyAlgorithm.None;
		}

		public SshHostKeyAlgorithm KeyAlgorithm
		{
			get { return this.algorithm; }
		}

		public SshFingerprint Fingerprint
		{
			get { return new SshFingerprint(this.blob); }
		}

		/// <summary>
		/// The public key blob.
		/// </summary>
		public byte[] GetPublicKey()
		{
			return (byte[])this.blob.Clone();
		}

		public Certificate GetCertificate()
		{
			return this.certificate;
		}

		/// <summary>
		/// Verifies an SSH signature blob of data under the given algorithm name. The signature's
		/// own name must be that algorithm; a certificate key accepts the name of any signature
		/// its key can make.
		/// </summary>
		internal bool xfrgp(byte[] data, byte[] signature, string algorithm)
		{
			SshBuffer reader = new SshBuffer(signature);
			string name = reader.dmwvr();
			byte[] value = reader.ltvsr();
			SshHostKeyAlgorithm kind = rysnr(name == "rsa2048-sha256" ? "rsa-sha2-256" : name);
			if (kind != this.algorithm || (this.certificate == null && name != algorithm))
				return false;
			switch (this.algorithm)
			{
				case SshHostKeyAlgorithm.RSA:
					RSA rsa = (RSA)this.key;
					return rsa.VerifyData(data, Pad(value, (rsa.KeySize + 7) / 8), GetHash(name), RSASignaturePadding.Pkcs1);
				case SshHostKeyAlgorithm.DSS:
					return value.Length == 40 && ((DSA)this.key).VerifyData(data, value, HashAlgorithmName.SHA1);
				case SshHostKeyAlgorithm.ED25519:
					Ed25519Signer signer = new Ed25519Signer();
					signer.Init(false, this.ed25519);
					signer.BlockUpdate(data, 0, data.Length);
					return signer.VerifySignature(value);
				default:
					ECDsa ecdsa = (ECDsa)this.key;
					int size = (ecdsa.KeySize + 7) / 8;
					SshBuffer numbers = new SshBuffer(value);
					byte[] r = numbers.sxkkl();
					byte[] s = numbers.sxkkl();
					if (r.Length > size || s.Length > size)
						return false;
					byte[] pair = new byte[2 * size];
					r.CopyTo(pair, size - r.Length);
					s.CopyTo(pair, 2 * size - s.Length);
					return ecdsa.VerifyData(data, pair, GetHash(name));
			}
		}

		/// <summary>
		/// The hash of an RSA or ECDSA signature algorithm.
		/// </summary>
		internal static HashAlgorithmName GetHash(string algorithm)
		{
			switch (algorithm)
			{
				case "ssh-rsa":
					return HashAlgorithmName.SHA1;
				case "rsa-sha2-512":
				case "ecdsa-sha2-nistp521":
					return HashAlgorithmName.SHA512;
				case "ecdsa-sha2-nistp384":
					return HashAlgorithmName.SHA384;
				default:
					return HashAlgorithmName.SHA256;
			}
		}

		internal static object[] GetCurve(SshHostKeyAlgorithm algorithm)
		{
			foreach (object[] curve in Curves)
			{
				if ((SshHostKeyAlgorithm)curve[0] == algorithm)
					return curve;
			}
			return null;
		}

		/// <summary>
		/// Left-pads a big-endian number with zeros to size bytes.
		/// </summary>
		internal static byte[] Pad(byte[] value, int size)
		{
			if (value.Length >= size)
				return value;
			byte[] padded = new byte[size];
			value.CopyTo(padded, size - value.Length);
			return padded;
		}
	}
}
