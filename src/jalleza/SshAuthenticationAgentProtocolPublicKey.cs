using System;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace jalleza {
	internal sealed class SshAuthenticationAgentProtocolPublicKey : ISshAgentIdentity {
		private readonly SshAgentProtocolClient m_sshAgentProtocolClient;
		private readonly SshPublicKey m_publicKey;
		private string m_comment;

		/// <summary>
		/// A null comment becomes empty. The key blob is parsed by SshPublicKey, which may throw on
		/// malformed data.
		/// </summary>
		public SshAuthenticationAgentProtocolPublicKey(byte[] publicKey, string comment, SshAgentProtocolClient sshAgentProtocolClient) {
			if (sshAgentProtocolClient == null) {
				throw new ArgumentNullException("sshAgentProtocolClient");
			}
			 
			Comment = comment == null ? string.Empty : comment;
			this.m_sshAgentProtocolClient = sshAgentProtocolClient;
			this.m_publicKey = new SshPublicKey(publicKey);
		}

		/// <summary>
		/// Gets the comment.
		/// </summary>
		public string Comment {
			get { return this.m_comment; }
			private set { this.m_comment = value; }
		}

		/// <summary>
		/// Returns algorithm of the key.
		/// </summary>
		/// <value>The key algorithm.</value>
		public SshHostKeyAlgorithm KeyAlgorithm {
			get { return this.m_publicKey.KeyAlgorithm; }
		}

		/// <summary>
		/// Returns length of the key in bits. For RSA and DSA keys, it is the length of modulus.
		/// </summary>
		/// <value>The length of the key in bits.</value>
		public int KeySize {
			get { return this.m_publicKey.KeySize; }
		}

		/// <summary>
		/// Gets the certificate of this key.
		/// </summary>
		/// <value>Always null.</value>
		public Certificate Certificate {
			get { return null; }
		}

		/// <summary>
		/// Returns the fingerprint (unique identifier) of this key.
		/// </summary>
		/// <value>A fingerprint of the key.</value>
		public SshFingerprint Fingerprint {
			get { return this.m_publicKey.Fingerprint; }
		}


		/// <summary>
		/// Signs the specified data.
		/// </summary>
		/// <param name="data">Bytes to sign.</param>
		/// <param name="signatureAlgorithm">The signature algorithm.</param>
		/// <param name="forceSHA1">if set to <c>true</c> the signature is formatted as SHA-1 signature.</param>
		/// <returns>
		/// Signed data in the binary blob format, compatible with the ssh-userauth protocol.
		/// </returns>
		/// <exception cref="ArgumentNullException">Thrown if data is null.</exception>
		/// <exception cref="SshException">Thrown if an error occurs while signing.</exception>
		public byte[] Sign(byte[] data, string signatureAlgorithm, bool forceSHA1) {
			if (data == null) {
				throw new ArgumentNullException("data");
			}

			var flags = GetSigningFlagsForAlgorithm(signatureAlgorithm);
			var signature = this.m_sshAgentProtocolClient.SignData(this, (BufferSegment<byte>)data, flags);

			var sig = signature.ToArray();
			if (!forceSHA1) {
				return sig;
			}

			return SshUtilities.FormatAsSha1SignatureAlgorithm(sig);
		}

		/// <summary>
		/// Gets the public key in pure (just key) format.
		/// </summary>
		/// <returns>Public key</returns>
		public byte[] GetPublicKey() {
			return this.m_publicKey.GetPublicKey();
		}

		/// <summary>
		/// Gets the public key in ssh-pubkey format.
		/// </summary>
		/// <param name="comment">The comment.</param>
		/// <returns>Public key</returns>
		public byte[] GetPublicKeyEncoded(string comment) {
			return this.m_publicKey.GetPublicKeyEncoded(comment);
		}

		/// <summary>
		/// Signing blocks on a pipe round trip, so it is only offered synchronously.
		/// </summary>
		public bool SynchronousOnly {
			get { return true; }
		}

		/// <summary>
		/// Gets the SSH agent sign flags.
		/// </summary>
		/// <param name="signatureAlgorithm">The signature algorithm.</param>
		/// <returns>SSH agent sign flags</returns>
		private static SshAgentProtocolClient.Flags GetSigningFlagsForAlgorithm(string signatureAlgorithm) {
			if (signatureAlgorithm == "ssh-rsa") {
				return SshAgentProtocolClient.Flags.Default;
			}
			if (signatureAlgorithm == "ssh-dss") {
				return SshAgentProtocolClient.Flags.OldSignature;
			}
			if (signatureAlgorithm == "ssh-rsa-sha256@ssh.com" ||
				signatureAlgorithm == "rsa-sha2-256") {
				return SshAgentProtocolClient.Flags.RSA_SHA_256;
			}
			if (signatureAlgorithm == "rsa-sha2-512") {
				return SshAgentProtocolClient.Flags.RSA_SHA_512;
			}

			return SshAgentProtocolClient.Flags.Default;
		}
	}
}
