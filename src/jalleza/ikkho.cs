/*
 * Pairs a byte[]-to-PublicKeyInfo method with its reverse signature.
 */
using Rebex.Security.Cryptography.Pkcs;

namespace jalleza
{
	internal interface ikkho
	{
		PublicKeyInfo yfoqu(byte[] p0);

		byte[] yliwb(PublicKeyInfo p0);
	}
}
