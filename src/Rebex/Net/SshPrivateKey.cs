using System;
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;
using jalleza;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// A private key for SSH host keys: RSA, DSA, ECDSA (NIST P-256/384/521 and secp256k1) or
	/// Ed25519. It is loaded from a PEM file (PKCS#8, PKCS#1 RSA or SEC1 EC), generated (RSA),
	/// or saved as PKCS#8 PEM.
	/// </summary>
	public class SshPrivateKey
	{
		private readonly AsymmetricAlgorithm key;
		private readonly Ed25519PrivateKeyParameters ed25519;
		private readonly SshHostKeyAlgorithm algorithm;

		/// <summary>
		/// Loads an unencrypted PEM key file.
		/// </summary>
		public SshPrivateKey(string path)
		{
			string text = File.ReadAllText(path);
			PemFields pem = PemEncoding.Find(text);
			string label = text.Substring(pem.Label.Start.Value, pem.Label.End.Value - pem.Label.Start.Value);
			byte[] data = Convert.FromBase64String(text.Substring(pem.Base64Data.Start.Value, pem.Base64Data.End.Value - pem.Base64Data.Start.Value));
			switch (label)
			{
				case "RSA PRIVATE KEY":
					RSA rsa = RSA.Create();
					rsa.ImportRSAPrivateKey(data, out _);
					this.key = rsa;
					break;
				case "EC PRIVATE KEY":
					ECDsa ec = ECDsa.Create();
					ec.ImportECPrivateKey(data, out _);
					this.key = ec;
					break;
				case "PRIVATE KEY":
					// PrivateKeyInfo: version, then the algorithm identifier's OID.
					AsnReader info = new AsnReader(data, AsnEncodingRules.DER).ReadSequence();
					info.ReadInteger();
					string oid = info.ReadSequence().ReadObjectIdentifier();
					AsymmetricAlgorithm imported;
					switch (oid)
					{
						case "1.2.840.113549.1.1.1":
							imported = RSA.Create();
							break;
						case "1.2.840.10040.4.1":
							imported = DSA.Create();
							break;
						case "1.2.840.10045.2.1":
							imported = ECDsa.Create();
							break;
						case "1.3.101.112":
							this.ed25519 = (Ed25519PrivateKeyParameters)PrivateKeyFactory.CreateKey(data);
							imported = null;
							break;
						default:
							throw new NotSupportedException("Unsupported private key algorithm " + oid + ".");
					}
					if (imported != null)
						imported.ImportPkcs8PrivateKey(data, out _);
					this.key = imported;
					break;
				default:
					throw new NotSupportedException("Unsupported PEM key '" + label + "'.");
			}
			this.algorithm = GetAlgorithm(this.key);
		}

		private SshPrivateKey(AsymmetricAlgorithm key)
		{
			this.key = key;
			this.algorithm = GetAlgorithm(key);
		}

		/// <summary>
		/// Generates a new key; only RSA keys are generated.
		/// </summary>
		public static SshPrivateKey Generate(SshHostKeyAlgorithm algorithm, int keySize)
		{
			if (algorithm != SshHostKeyAlgorithm.RSA)
				throw new NotSupportedException("Only RSA keys can be generated.");
			return new SshPrivateKey(RSA.Create(keySize));
		}

		/// <summary>
		/// Saves the key to a PEM file; only the unencrypted PKCS#8 format is written.
		/// </summary>
		public void Save(string path, SshPrivateKeyFormat format)
		{
			if (format != SshPrivateKeyFormat.Pkcs8)
				throw new NotSupportedException("Only the PKCS#8 format can be saved.");
			byte[] data = this.ed25519 != null ? PrivateKeyInfoFactory.CreatePrivateKeyInfo(this.ed25519).GetDerEncoded() : this.key.ExportPkcs8PrivateKey();
			File.WriteAllText(path, PemEncoding.WriteString("PRIVATE KEY", data) + "\n");
		}

		public SshHostKeyAlgorithm KeyAlgorithm
		{
			get { return this.algorithm; }
		}

		/// <summary>
		/// The X.509 certificate of the key; keys from PEM files have none.
		/// </summary>
		public Certificate Certificate
		{
			get { return null; }
		}

		/// <summary>
		/// The public key blob under a host key algorithm name of this key's kind.
		/// </summary>
		public byte[] GetPublicKeyBlob(string algorithm)
		{
			this.CheckAlgorithm(algorithm);
			SshBuffer writer = new SshBuffer();
			switch (this.algorithm)
			{
				case SshHostKeyAlgorithm.RSA:
					RSAParameters rsa = ((RSA)this.key).ExportParameters(false);
					writer.gufjw("ssh-rsa");
					writer.fcjtc(rsa.Exponent);
					writer.fcjtc(rsa.Modulus);
					break;
				case SshHostKeyAlgorithm.DSS:
					DSAParameters dsa = ((DSA)this.key).ExportParameters(false);
					writer.gufjw("ssh-dss");
					writer.fcjtc(dsa.P);
					writer.fcjtc(dsa.Q);
					writer.fcjtc(dsa.G);
					writer.fcjtc(dsa.Y);
					break;
				case SshHostKeyAlgorithm.ED25519:
					writer.gufjw("ssh-ed25519");
					writer.wevyj(this.ed25519.GeneratePublicKey().GetEncoded());
					break;
				default:
					ECParameters ec = ((ECDsa)this.key).ExportParameters(false);
					string curve = (string)SshPublicKey.GetCurve(this.algorithm)[1];
					writer.gufjw("ecdsa-sha2-" + curve);
					writer.gufjw(curve);
					byte[] point = new byte[1 + ec.Q.X.Length + ec.Q.Y.Length];
					point[0] = 4;
					ec.Q.X.CopyTo(point, 1);
					ec.Q.Y.CopyTo(point, 1 + ec.Q.X.Length);
					writer.wevyj(point);
					break;
			}
			return writer.bzhuz();
		}

		/// <summary>
		/// Signs data and returns the SSH signature blob named after the algorithm. With
		/// forceSha1 an RSA signature is named "ssh-rsa" whatever its hash.
		/// </summary>
		public byte[] Sign(byte[] data, string algorithm, bool forceSha1)
		{
			this.CheckAlgorithm(algorithm);
			SshBuffer writer = new SshBuffer();
			switch (this.algorithm)
			{
				case SshHostKeyAlgorithm.RSA:
					writer.gufjw(forceSha1 ? "ssh-rsa" : algorithm);
					writer.wevyj(((RSA)this.key).SignData(data, SshPublicKey.GetHash(algorithm), RSASignaturePadding.Pkcs1));
					break;
				case SshHostKeyAlgorithm.DSS:
					writer.gufjw(algorithm);
					writer.wevyj(((DSA)this.key).SignData(data, HashAlgorithmName.SHA1));
					break;
				case SshHostKeyAlgorithm.ED25519:
					Ed25519Signer signer = new Ed25519Signer();
					signer.Init(true, this.ed25519);
					signer.BlockUpdate(data, 0, data.Length);
					writer.gufjw(algorithm);
					writer.wevyj(signer.GenerateSignature());
					break;
				default:
					byte[] pair = ((ECDsa)this.key).SignData(data, SshPublicKey.GetHash(algorithm));
					int size = pair.Length / 2;
					SshBuffer numbers = new SshBuffer();
					numbers.fcjtc(new ReadOnlySpan<byte>(pair, 0, size).ToArray());
					numbers.fcjtc(new ReadOnlySpan<byte>(pair, size, size).ToArray());
					writer.gufjw(algorithm);
					writer.wevyj(numbers.bzhuz());
					break;
			}
			return writer.bzhuz();
		}

		private void CheckAlgorithm(string algorithm)
		{
			if (SshPublicKey.rysnr(algorithm) != this.algorithm)
				throw new CryptographicException("The key cannot be used with '" + algorithm + "'.");
		}

		private static SshHostKeyAlgorithm GetAlgorithm(AsymmetricAlgorithm key)
		{
			if (key == null)
				return SshHostKeyAlgorithm.ED25519;
			if (key is RSA)
				return SshHostKeyAlgorithm.RSA;
			if (key is DSA)
				return SshHostKeyAlgorithm.DSS;
			string oid = ((ECDsa)key).ExportParameters(false).Curve.Oid.Value;
			foreach (object[] curve in SshPublicKey.Curves)
			{
				if ((string)curve[2] == oid)
					return (SshHostKeyAlgorithm)curve[0];
			}
			throw new NotSupportedException("Unsupported elliptic curve " + oid + ".");
		}
	}
}
