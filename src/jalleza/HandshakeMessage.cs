/*
 * Common base for TLS handshake messages. It writes the four-byte handshake header and turns raw
 * bytes into a message subclass chosen by the type byte. It also converts signature algorithm
 * identifiers between their two-byte wire form and the library's hash and key enums.
 * SelectHashAlgorithm and SupportsAlgorithm match those identifiers against a peer list whose
 * first two bytes are a length prefix. RSA-PSS and Ed25519 are matched as whole two-byte scheme
 * codes rather than as a hash and key pair.
 */
using Rebex;
using System.Collections.Generic;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;

namespace jalleza
{
	internal abstract class HandshakeMessage : kcplv
	{
		/// <summary>
		/// A first byte with this value marks a two-byte scheme code rather than a hash byte
		/// followed by a key byte.
		/// </summary>
		private const byte SignatureSchemePrefix = 8;

		private vresz messageType;

		public vresz MessageType
		{
			get
			{
				return this.messageType;
			}
		}

		public HandshakeMessage(vresz type) : base(rjson.wxlvt)
		{
			this.messageType = type;
		}

		public override void qxhhd(byte[] buffer, int offset)
		{
			// The body length is rlzzc minus the four header bytes, stored as 24-bit big-endian
			// after the type byte; for rlzzc 40 the three bytes are 00 00 24.
			int data = this.rlzzc - 4;
			buffer[offset] = (byte)this.messageType;
			buffer[offset + 1] = (byte)(data >> 16 & 0xFF);
			buffer[offset + 2] = (byte)(data >> 8 & 0xFF);
			buffer[offset + 3] = (byte)(data & 0xFF);
		}

		public static HandshakeMessage Parse(byte[] buffer, int index, int size, TlsProtocol protocol, TlsCipher cipher)
		{
			// The handshake type byte at index picks the subclass; an unlisted code such as 4
			// returns null instead of throwing, so callers must check the result.
			switch (buffer[index])
			{
				case 0:
					return new HelloRequest(buffer, index, size);
				case 1:
					return new oqovk(buffer, index, size);
				case 2:
					return new wyedi(buffer, index, size);
				case 11:
					return new fqaji(buffer, index, size);
				case 12:
					return new kqlor(buffer, index, size, protocol, cipher);
				case 13:
					return new mkzmq(buffer, index, size, protocol);
				case 14:
					return new xjfsa(buffer, index, size);
				case 15:
					return new evmgi(buffer, index, size, protocol);
				case 16:
					return new ntowm(buffer, index, size);
				case 20:
					return new exjnt(buffer, index, size);
				default:
					return null;
			}
		}

		/// <summary>
		/// Reads one two-byte identifier at offset and advances offset by two on success; any
		/// exception leaves offset unchanged.
		/// </summary>
		protected static void ReadSignatureAlgorithm(byte[] buffer, ref int offset, out SignatureHashAlgorithm? hashAlgorithm, out KeyAlgorithm? keyAlgorithm, out SignatureParameters parameters)
		{
			parameters = null;
			byte hash = buffer[offset];
			// Scheme-coded form: the two bytes are read as one big-endian value, and only four
			// codes are accepted.
			if (hash == SignatureSchemePrefix)
			{
				oklsv scheme = (oklsv)(ushort)(hash << 8 | buffer[offset + 1]);
				HashingAlgorithmId pssHash;
				switch (scheme)
				{
					case oklsv.dldpv:
						pssHash = HashingAlgorithmId.SHA256;
						break;
					case oklsv.adevd:
						pssHash = HashingAlgorithmId.SHA384;
						break;
					case oklsv.cqbcm:
						pssHash = HashingAlgorithmId.SHA512;
						break;
					case oklsv.ewycl:
						hashAlgorithm = SignatureHashAlgorithm.SHA512;
						keyAlgorithm = KeyAlgorithm.ED25519;
						offset += 2;
						return;
					default:
						throw new TlsException(xsgpt.sddva, "Unsupported algorithm.");
				}

				parameters = new SignatureParameters { HashAlgorithm = pssHash, PaddingScheme = SignaturePaddingScheme.Pss };
				// For PSS the hash travels in parameters, and hashAlgorithm is reported as
				// Unsupported.
				hashAlgorithm = SignatureHashAlgorithm.Unsupported;
				keyAlgorithm = KeyAlgorithm.RSA;
				offset += 2;
				return;
			}

			// Otherwise the first byte names the hash and the second names the key, and both must
			// be recognised.
			switch ((azhvo)hash)
			{
				case azhvo.kxlma:
					throw new TlsException(xsgpt.sddva, "Unexpected algorithm.");
				case azhvo.zecua:
					hashAlgorithm = SignatureHashAlgorithm.SHA1;
					break;
				case azhvo.dexhb:
					hashAlgorithm = SignatureHashAlgorithm.SHA256;
					break;
				case azhvo.vhjgj:
					hashAlgorithm = SignatureHashAlgorithm.SHA384;
					break;
				case azhvo.lnsmj:
					hashAlgorithm = SignatureHashAlgorithm.SHA512;
					break;
				default:
					throw new TlsException(xsgpt.sddva, "Unsupported algorithm.");
			}

			switch ((vwmyz)buffer[offset + 1])
			{
				case vwmyz.boljh:
					keyAlgorithm = KeyAlgorithm.RSA;
					break;
				case vwmyz.cnveb:
					keyAlgorithm = KeyAlgorithm.DSA;
					break;
				case vwmyz.fepku:
					keyAlgorithm = KeyAlgorithm.ECDsa;
					break;
				default:
					throw new TlsException(xsgpt.sddva, "Unsupported algorithm.");
			}

			offset += 2;
		}

		protected static void WriteSignatureAlgorithm(SignatureHashAlgorithm hashAlgorithm, KeyAlgorithm keyAlgorithm, byte[] buffer, ref int offset)
		{
			// Ed25519 is always written as scheme 0x0807, whatever hash is passed.
			if (keyAlgorithm == KeyAlgorithm.ED25519)
			{
				int scheme = 0x0807;
				buffer[offset++] = (byte)(scheme >> 8 & 0xFF);
				buffer[offset++] = (byte)(scheme & 0xFF);
				return;
			}

			azhvo hashId;
			// Only SHA1, SHA256, SHA384 and SHA512 can be written here. A PSS result from
			// ReadSignatureAlgorithm, whose hash is Unsupported, therefore throws.
			switch (hashAlgorithm)
			{
				case SignatureHashAlgorithm.MD5:
				case SignatureHashAlgorithm.MD4:
				default:
					throw new TlsException(xsgpt.sddva, "Unexpected algorithm.");
				case SignatureHashAlgorithm.SHA1:
					hashId = azhvo.zecua;
					break;
				case SignatureHashAlgorithm.SHA256:
					hashId = azhvo.dexhb;
					break;
				case SignatureHashAlgorithm.SHA384:
					hashId = azhvo.vhjgj;
					break;
				case SignatureHashAlgorithm.SHA512:
					hashId = azhvo.lnsmj;
					break;
			}

			buffer[offset] = (byte)hashId;
			offset = offset + 1;

			vwmyz keyId;
			switch (keyAlgorithm)
			{
				case KeyAlgorithm.RSA:
					keyId = vwmyz.boljh;
					break;
				case KeyAlgorithm.DSA:
					keyId = vwmyz.cnveb;
					break;
				case KeyAlgorithm.ECDsa:
					keyId = vwmyz.fepku;
					break;
				default:
					throw new TlsException(xsgpt.sddva, "Unexpected algorithm.");
			}

			buffer[offset] = (byte)keyId;
			offset = offset + 1;
		}

		/// <summary>
		/// Tries preferred first unless it is Unsupported, then SHA256, SHA384, SHA512 and finally
		/// SHA1. For example, preferred SHA384 against a list holding only SHA256 entries for this
		/// key returns SHA256.
		/// </summary>
		internal static SignatureHashAlgorithm SelectHashAlgorithm(holxl<byte> signatureAlgorithms, KeyAlgorithm keyAlgorithm, SignatureHashAlgorithm preferred)
		{
			if (preferred != SignatureHashAlgorithm.Unsupported && SupportsAlgorithm(signatureAlgorithms, keyAlgorithm, preferred))
			{
				return preferred;
			}

			if (SupportsAlgorithm(signatureAlgorithms, keyAlgorithm, SignatureHashAlgorithm.SHA256))
			{
				return SignatureHashAlgorithm.SHA256;
			}

			if (SupportsAlgorithm(signatureAlgorithms, keyAlgorithm, SignatureHashAlgorithm.SHA384))
			{
				return SignatureHashAlgorithm.SHA384;
			}

			if (SupportsAlgorithm(signatureAlgorithms, keyAlgorithm, SignatureHashAlgorithm.SHA512))
			{
				return SignatureHashAlgorithm.SHA512;
			}

			if (SupportsAlgorithm(signatureAlgorithms, keyAlgorithm, SignatureHashAlgorithm.SHA1))
			{
				return SignatureHashAlgorithm.SHA1;
			}

			// Returned when no hash in the fallback order matches the list for this key.
			return SignatureHashAlgorithm.Unsupported;
		}

		internal static bool SupportsAlgorithm(holxl<byte> signatureAlgorithms, KeyAlgorithm keyAlgorithm, SignatureHashAlgorithm? hashAlgorithm)
		{
			return SupportsAlgorithm(signatureAlgorithms, keyAlgorithm, hashAlgorithm, SignaturePaddingScheme.Default);
		}

		internal static bool SupportsAlgorithm(holxl<byte> signatureAlgorithms, KeyAlgorithm keyAlgorithm, SignatureHashAlgorithm? hashAlgorithm, SignaturePaddingScheme paddingScheme)
		{
			// When this flag is set on the list, every combination counts as supported.
			if (signatureAlgorithms.ljzfm)
			{
				return true;
			}

			// PSS matches only RSA with SHA256, SHA384 or SHA512, by searching for the exact
			// two-byte scheme code.
			if (paddingScheme == SignaturePaddingScheme.Pss)
			{
				if (keyAlgorithm != KeyAlgorithm.RSA)
				{
					return false;
				}

				if (!hashAlgorithm.HasValue)
				{
					return false;
				}

				oklsv scheme;
				switch (hashAlgorithm.GetValueOrDefault())
				{
					case SignatureHashAlgorithm.SHA256:
						scheme = oklsv.dldpv;
						break;
					case SignatureHashAlgorithm.SHA384:
						scheme = oklsv.adevd;
						break;
					case SignatureHashAlgorithm.SHA512:
						scheme = oklsv.cqbcm;
						break;
					default:
						return false;
				}

				// Starts at 2 to skip the length prefix that GetSignatureAlgorithms validates;
				// each entry is two bytes.
				for (int i = 2; i < signatureAlgorithms.enwcm; i += 2)
				{
					if ((ushort)(signatureAlgorithms[i] << 8 | signatureAlgorithms[i + 1]) == (ushort)scheme)
					{
						return true;
					}
				}

				return false;
			}

			for (int i = 2; i < signatureAlgorithms.enwcm; i += 2)
			{
				// Inside this switch, break goes on to the key byte check, while continue moves to
				// the next pair.
				switch ((azhvo)signatureAlgorithms[i])
				{
					case azhvo.zecua:
						if (hashAlgorithm == SignatureHashAlgorithm.SHA1)
						{
							break;
						}

						continue;
					case azhvo.dexhb:
						if (hashAlgorithm == SignatureHashAlgorithm.SHA256)
						{
							break;
						}

						continue;
					case azhvo.vhjgj:
						if (hashAlgorithm == SignatureHashAlgorithm.SHA384)
						{
							break;
						}

						continue;
					case azhvo.lnsmj:
						if (hashAlgorithm == SignatureHashAlgorithm.SHA512)
						{
							break;
						}

						continue;
					case (azhvo)SignatureSchemePrefix:
						// Under Default padding, a scheme-coded entry matches only Ed25519 as
						// 0x0807 with SHA512, so PSS codes never match on this path.
						if ((ushort)(signatureAlgorithms[i] << 8 | signatureAlgorithms[i + 1]) == 0x0807
							&& paddingScheme == SignaturePaddingScheme.Default
							&& keyAlgorithm == KeyAlgorithm.ED25519
							&& hashAlgorithm == SignatureHashAlgorithm.SHA512)
						{
							return true;
						}

						continue;
					default:
						continue;
				}

				// The key byte must name the requested key. Ed25519 never matches here, so it is
				// found only through 0x0807.
				switch ((vwmyz)signatureAlgorithms[i + 1])
				{
					case vwmyz.boljh:
						if (keyAlgorithm != KeyAlgorithm.RSA)
						{
							continue;
						}

						break;
					case vwmyz.cnveb:
						if (keyAlgorithm != KeyAlgorithm.DSA)
						{
							continue;
						}

						break;
					case vwmyz.fepku:
						if (keyAlgorithm != KeyAlgorithm.ECDsa)
						{
							continue;
						}

						break;
					default:
						continue;
				}

				return true;
			}

			return false;
		}
	}
}
