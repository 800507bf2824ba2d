/*
 * Each member is one bit, so SshParameters.kogdi offers a key exchange name whenever that name's
 * bit is set in KeyExchangeAlgorithms (a bitwise AND that is non-zero).
 */
using System;

namespace Rebex.Net
{
	/// <summary>
	/// Key exchange algorithms; several can be combined to enable them in SshParameters.
	/// </summary>
	[Flags]
	public enum SshKeyExchangeAlgorithm
	{
		None = 0,
		DiffieHellmanGroup1SHA1 = 0x1,
		DiffieHellmanGroup14SHA1 = 0x2,
		DiffieHellmanGroupExchangeSHA1 = 0x4,
		DiffieHellmanGroupExchangeSHA256 = 0x8,
		EllipticCurveDiffieHellmanNistP256 = 0x10,
		EllipticCurveDiffieHellmanNistP384 = 0x20,
		EllipticCurveDiffieHellmanNistP521 = 0x40,
		Curve25519 = 0x80,
		DiffieHellmanGroup14SHA256 = 0x100,
		DiffieHellmanGroup15SHA512 = 0x200,
		DiffieHellmanGroup16SHA512 = 0x400,
		DiffieHellmanGroup17SHA512 = 0x800,
		DiffieHellmanGroup18SHA512 = 0x1000,
		EllipticCurveDiffieHellmanSecp256k1 = 0x2000,
		/// <summary>
		/// Any is 0x3FFF, the fourteen bits from 0x1 to 0x2000, so it enables every algorithm
		/// above; a member added at 0x4000 would fall outside Any.
		/// </summary>
		Any = 0x3FFF
	}
}
