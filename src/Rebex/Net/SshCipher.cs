using jalleza;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// The algorithms a key exchange agreed on.
	/// </summary>
	public class SshCipher
	{
		/// <summary>
		/// Every key exchange, most preferred first: name, algorithm, hash, modulus size (0 for
		/// group exchange, -1 for elliptic curves), key size and curve OID.
		/// </summary>
		internal static readonly object[][] KeyExchanges = new object[][]
		{
			new object[] { "curve25519-sha256", SshKeyExchangeAlgorithm.Curve25519, HashingAlgorithmId.SHA256, -1, 256, "1.3.101.110" },
			new object[] { "curve25519-sha256@libssh.org", SshKeyExchangeAlgorithm.Curve25519, HashingAlgorithmId.SHA256, -1, 256, "1.3.101.110" },
			new object[] { "ecdh-sha2-nistp256", SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP256, HashingAlgorithmId.SHA256, -1, 256, "1.2.840.10045.3.1.7" },
			new object[] { "ecdh-sha2-nistp384", SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP384, HashingAlgorithmId.SHA384, -1, 384, "1.3.132.0.34" },
			new object[] { "ecdh-sha2-nistp521", SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanNistP521, HashingAlgorithmId.SHA512, -1, 521, "1.3.132.0.35" },
			new object[] { "diffie-hellman-group-exchange-sha256", SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA256, HashingAlgorithmId.SHA256, 0, 0, null },
			new object[] { "diffie-hellman-group16-sha512", SshKeyExchangeAlgorithm.DiffieHellmanGroup16SHA512, HashingAlgorithmId.SHA512, 4096, 0, null },
			new object[] { "diffie-hellman-group18-sha512", SshKeyExchangeAlgorithm.DiffieHellmanGroup18SHA512, HashingAlgorithmId.SHA512, 8192, 0, null },
			new object[] { "diffie-hellman-group14-sha256", SshKeyExchangeAlgorithm.DiffieHellmanGroup14SHA256, HashingAlgorithmId.SHA256, 2048, 0, null },
			new object[] { "diffie-hellman-group15-sha512", SshKeyExchangeAlgorithm.DiffieHellmanGroup15SHA512, HashingAlgorithmId.SHA512, 3072, 0, null },
			new object[] { "diffie-hellman-group17-sha512", SshKeyExchangeAlgorithm.DiffieHellmanGroup17SHA512, HashingAlgorithmId.SHA512, 6144, 0, null },
			new object[] { "ecdh-sha2-1.3.132.0.10", SshKeyExchangeAlgorithm.EllipticCurveDiffieHellmanSecp256k1, HashingAlgorithmId.SHA256, -1, 256, "1.3.132.0.10" },
			new object[] { "diffie-hellman-group14-sha1", SshKeyExchangeAlgorithm.DiffieHellmanGroup14SHA1, HashingAlgorithmId.SHA1, 2048, 0, null },
			new object[] { "diffie-hellman-group-exchange-sha1", SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA1, HashingAlgorithmId.SHA1, 0, 0, null },
			new object[] { "diffie-hellman-group1-sha1", SshKeyExchangeAlgorithm.DiffieHellmanGroup1SHA1, HashingAlgorithmId.SHA1, 1024, 0, null },
		};

		/// <summary>
		/// Before the first key exchange: no algorithms.
		/// </summary>
		internal static readonly SshCipher btwko = new SshCipher(null, null, null, null, SshKeyExchangeAlgorithm.None, "none", SshHostKeyAlgorithm.None, "none", false, false);

		/// <summary>
		/// The constructor keeps no other field, so this string is all an instance holds, and
		/// ToString returns it unchanged.
		/// </summary>
		private readonly string text;

		/// <summary>
		/// A null MAC or cipher, or a cipher whose ewuvn is null, shows as none. With everything
		/// null and no compression, as in btwko, the text reads: key exchange none, host key none,
		/// client to server none/none, server to client none/none.
		/// </summary>
		internal SshCipher(SshMac serverToClientMac, SshMac clientToServerMac, SshCipherAlgorithm serverToClientCipher, SshCipherAlgorithm clientToServerCipher, SshKeyExchangeAlgorithm keyExchange, string keyExchangeName, SshHostKeyAlgorithm hostKey, string hostKeyName, bool serverToClientCompression, bool clientToServerCompression)
		{
			// The text puts client to server before server to client, which is the reverse of the
			// parameter order, so keep the format indexes in step when editing.
			this.text = string.Format("key exchange {0}, host key {1}, client to server {2}/{3}{4}, server to client {5}/{6}{7}",
				keyExchangeName, hostKeyName,
				Name(clientToServerCipher), clientToServerMac != null ? clientToServerMac.Name : "none", clientToServerCompression ? "/zlib" : "",
				Name(serverToClientCipher), serverToClientMac != null ? serverToClientMac.Name : "none", serverToClientCompression ? "/zlib" : "");
		}

		/// <summary>
		/// The key exchange of the name with its hash, modulus size (0 for group exchange, -1 for
		/// elliptic curves), key size and curve; None for an unknown name.
		/// </summary>
		internal static SshKeyExchangeAlgorithm ibcgz(string name, out HashingAlgorithmId hash, out int modulusSize, out int keySize, out string curve)
		{
			// This is a linear scan in table order using ordinal, case-sensitive ==. The first
			// matching row wins, and a null name matches no row.
			foreach (object[] keyExchange in KeyExchanges)
			{
				if ((string)keyExchange[0] == name)
				{
					// The casts depend on the column layout. A row holding another type throws
					// InvalidCastException here, and modulus and key size must be boxed int, not
					// long.
					hash = (HashingAlgorithmId)keyExchange[2];
					modulusSize = (int)keyExchange[3];
					keySize = (int)keyExchange[4];
					curve = (string)keyExchange[5];
					return (SshKeyExchangeAlgorithm)keyExchange[1];
				}
			}
			// Out parameters must be set on every path. Callers should check for None before
			// relying on these zeros.
			hash = 0;
			modulusSize = 0;
			keySize = 0;
			curve = null;
			return SshKeyExchangeAlgorithm.None;
		}

		/// <summary>
		/// The host key algorithm of a host key or signature name.
		/// </summary>
		internal static SshHostKeyAlgorithm bbahc(string name)
		{
			return SshPublicKey.rysnr(name);
		}

		private static string Name(SshCipherAlgorithm cipher)
		{
			return cipher != null && cipher.ewuvn != null ? cipher.ewuvn : "none";
		}

		public override string ToString()
		{
			return this.text;
		}
	}
}
