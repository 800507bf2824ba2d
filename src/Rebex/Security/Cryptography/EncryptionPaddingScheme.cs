namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Identifies the encryption padding scheme used by the <see cref="RSA" /> class.
	/// </summary>
	public enum EncryptionPaddingScheme
	{
		/// <summary>
		/// Use the default padding scheme.
		/// </summary>
		Default = 0x0,

		/// <summary>
		/// PKCS1 v1.5 encryption padding.
		/// </summary>
		Pkcs1 = 0x1,

		/// <summary>
		/// OAEPPadding (Optimal Asymmetric Encryption Padding, PKCS1 v2). Supported on Windows XP and higher.
		/// </summary>
		Oaep = 0x2
	}
}
