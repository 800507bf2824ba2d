namespace jalleza
{
	/// <summary>
	/// A host key under one host key algorithm name: its public key blob (K_S) and signatures of
	/// the exchange hash.
	/// </summary>
	internal interface SshHostKey
	{
		byte[] pvxnv();

		byte[] eponx(byte[] data);
	}
}
