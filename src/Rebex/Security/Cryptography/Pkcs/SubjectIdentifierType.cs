namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Enumerates distinguished name types.
	/// </summary>
	public enum SubjectIdentifierType
	{
		/// <summary>
		/// The distinguished name type is not set.
		/// </summary>
		Unknown,

		/// <summary>
		/// The distinguished name is a <see cref="IssuerAndSerialNumber"/> class.
		/// </summary>
		IssuerAndSerialNumber,

		/// <summary>
		/// The distinguished name is a <see cref="SubjectKeyIdentifier"/> class.
		/// </summary>
		SubjectKeyIdentifier,

		/// <summary>
		/// The distinguished name is a <see cref="PublicKey"/> class.
		/// </summary>
		PublicKey = 4
	}
}
