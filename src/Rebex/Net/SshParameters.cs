using System;
using System.Collections.Generic;
using jalleza;

namespace Rebex.Net
{
	/// <summary>
	/// The algorithms and options a server offers in its SSH sessions.
	/// </summary>
	public class SshParameters
	{
		private static readonly string[] Macs = new string[]
		{
			"hmac-sha2-256-etm@openssh.com",
			"hmac-sha2-512-etm@openssh.com",
			"hmac-sha1-etm@openssh.com",
			"hmac-sha2-256",
			"hmac-sha2-512",
			"hmac-sha1",
		};

		private int compressionLevel = 6;

		public SshParameters()
		{
			this.KeyExchangeAlgorithms = SshKeyExchangeAlgorithm.Any;
			this.HostKeyAlgorithms = SshHostKeyAlgorithm.Any;
			this.EncryptionAlgorithms = SshEncryptionAlgorithm.Any;
			this.EncryptionModes = SshEncryptionMode.Any;
			this.AuthenticationMethods = SshAuthenticationMethod.Any;
			this.MinimumDiffieHellmanKeySize = 2048;
			this.UseStrictKeyExchange = true;
		}

		public SshKeyExchangeAlgorithm KeyExchangeAlgorithms { get; set; }

		public SshHostKeyAlgorithm HostKeyAlgorithms { get; set; }

		public SshEncryptionAlgorithm EncryptionAlgorithms { get; set; }

		public SshEncryptionMode EncryptionModes { get; set; }

		public SshAuthenticationMethod AuthenticationMethods { get; set; }

		/// <summary>
		/// Smallest group a Diffie-Hellman group exchange may use, in bits.
		/// </summary>
		public int MinimumDiffieHellmanKeySize { get; set; }

		/// <summary>
		/// Offers strict key exchange (sequence numbers restart with each new key).
		/// </summary>
		public bool UseStrictKeyExchange { get; set; }

		/// <summary>
		/// Offers zlib compression.
		/// </summary>
		public bool Compression { get; set; }

		/// <summary>
		/// zlib level, 0 to 9.
		/// </summary>
		public int CompressionLevel
		{
			get { return this.compressionLevel; }
			set
			{
				if (value < 0 || value > 9)
					throw new ArgumentOutOfRangeException("value", "The compression level must be 0 to 9.");
				this.compressionLevel = value;
			}
		}

		/// <summary>
		/// The software version line sent when none is configured.
		/// </summary>
		internal static string sdhmu()
		{
			return "SSH-2.0-FileServer_" + typeof(SshParameters).Assembly.GetName().Version.ToString(2);
		}

		/// <summary>
		/// A copy for one session, unaffected by later changes to these parameters.
		/// </summary>
		internal SshParameters GetBaseParameters()
		{
			return (SshParameters)this.MemberwiseClone();
		}

		/// <summary>
		/// Key exchange names, most preferred first.
		/// </summary>
		internal string[] kogdi()
		{
			List<string> names = new List<string>();
			foreach (object[] keyExchange in SshCipher.KeyExchanges)
			{
				if ((this.KeyExchangeAlgorithms & (SshKeyExchangeAlgorithm)keyExchange[1]) != 0)
					names.Add((string)keyExchange[0]);
			}
			return names.ToArray();
		}

		/// <summary>
		/// Host key algorithm names for keys of the given kinds, most preferred first. Only plain
		/// keys are offered; certificate host keys (certificateTypes, certificateKeySize) are not.
		/// </summary>
		internal string[] GetActiveHostKeyAlgorithms(SshHostKeyAlgorithm types, SshHostKeyAlgorithm certificateTypes, int certificateKeySize)
		{
			SshHostKeyAlgorithm active = types & this.HostKeyAlgorithms;
			List<string> names = new List<string>();
			if ((active & SshHostKeyAlgorithm.ED25519) != 0)
				names.Add("ssh-ed25519");
			if ((active & SshHostKeyAlgorithm.ECDsaNistP256) != 0)
				names.Add("ecdsa-sha2-nistp256");
			if ((active & SshHostKeyAlgorithm.ECDsaNistP384) != 0)
				names.Add("ecdsa-sha2-nistp384");
			if ((active & SshHostKeyAlgorithm.ECDsaNistP521) != 0)
				names.Add("ecdsa-sha2-nistp521");
			if ((active & SshHostKeyAlgorithm.ECDsaSecp256k1) != 0)
				names.Add("ecdsa-sha2-1.3.132.0.10");
			if ((active & SshHostKeyAlgorithm.RSA) != 0)
				names.AddRange(new string[] { "rsa-sha2-512", "rsa-sha2-256", "ssh-rsa", "ssh-rsa-sha256@ssh.com" });
			if ((active & SshHostKeyAlgorithm.DSS) != 0)
				names.Add("ssh-dss");
			return names.ToArray();
		}

		/// <summary>
		/// Client-to-server ciphers, most preferred first; the same for every peer software.
		/// </summary>
		internal string[] GetCiphersC2S(string remoteSoftware)
		{
			List<string> names = new List<string>();
			foreach (object[] cipher in SshCipherAlgorithm.Ciphers)
			{
				if (this.IsCipherEnabled((SshEncryptionAlgorithm)cipher[1], (SshEncryptionMode)cipher[2]))
					names.Add((string)cipher[0]);
			}
			return names.ToArray();
		}

		/// <summary>
		/// Server-to-client ciphers: the same list as the other direction.
		/// </summary>
		internal string[] GetCiphersS2C()
		{
			return this.GetCiphersC2S(null);
		}

		/// <summary>
		/// Client-to-server MACs, most preferred first; the same for every cipher (an AEAD cipher
		/// uses none of them).
		/// </summary>
		internal string[] GetMacsC2S(string cipher)
		{
			return (string[])Macs.Clone();
		}

		/// <summary>
		/// Server-to-client MACs: the same list as the other direction, whatever flag and cipher
		/// are passed.
		/// </summary>
		internal string[] GetMacsS2C(bool flag, string cipher)
		{
			return (string[])Macs.Clone();
		}

		/// <summary>
		/// An algorithm is enabled when its bit is set; RC4 has no mode, and the others also need
		/// their mode's bit.
		/// </summary>
		internal bool IsCipherEnabled(SshEncryptionAlgorithm algorithm, SshEncryptionMode mode)
		{
			if ((this.EncryptionAlgorithms & algorithm) == 0)
				return false;
			return mode == SshEncryptionMode.None || (this.EncryptionModes & mode) != 0;
		}
	}
}
