using System.Formats.Asn1;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// An X.509 certificate, as far as SSH keys use it.
	/// </summary>
	public class Certificate
	{
		private readonly X509Certificate2 certificate;

		public Certificate(byte[] data)
		{
			this.certificate = X509CertificateLoader.LoadCertificate(data);
		}

		public KeyAlgorithm KeyAlgorithm
		{
			get
			{
				switch (this.certificate.GetKeyAlgorithm())
				{
					case "1.2.840.113549.1.1.1":
						return KeyAlgorithm.RSA;
					case "1.2.840.10040.4.1":
						return KeyAlgorithm.DSA;
					case "1.2.840.10045.2.1":
						return KeyAlgorithm.ECDsa;
					case "1.3.101.112":
						return KeyAlgorithm.ED25519;
					default:
						return KeyAlgorithm.Unsupported;
				}
			}
		}

		public bool HasPrivateKey()
		{
			return this.certificate.HasPrivateKey;
		}

		public int GetKeySize()
		{
			using (AsymmetricAlgorithm key = this.GetPublicKeyAlgorithm())
				return key != null ? key.KeySize : 0;
		}

		/// <summary>
		/// OID of the curve of an elliptic curve key, otherwise null.
		/// </summary>
		public string GetCurveName()
		{
			if (this.KeyAlgorithm != KeyAlgorithm.ECDsa)
				return null;
			return new AsnReader(this.certificate.PublicKey.EncodedParameters.RawData, AsnEncodingRules.DER).ReadObjectIdentifier();
		}

		internal string bmdal()
		{
			return this.GetCurveName();
		}

		/// <summary>
		/// The public key as an RSA, DSA or ECDsa object; null for other kinds.
		/// </summary>
		internal AsymmetricAlgorithm GetPublicKeyAlgorithm()
		{
			switch (this.KeyAlgorithm)
			{
				case KeyAlgorithm.RSA:
					return this.certificate.GetRSAPublicKey();
				case KeyAlgorithm.DSA:
					return this.certificate.GetDSAPublicKey();
				case KeyAlgorithm.ECDsa:
					return this.certificate.GetECDsaPublicKey();
				default:
					return null;
			}
		}
	}
}
