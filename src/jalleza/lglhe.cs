/*
 * Pairs a byte[]-to-PrivateKeyInfo method with its reverse signature.
 */
using Rebex.Security.Cryptography.Pkcs;

namespace jalleza
{
	internal interface lglhe
	{
		PrivateKeyInfo yurep(byte[] p0);

		byte[] bkreg(PrivateKeyInfo p0);
	}
}
