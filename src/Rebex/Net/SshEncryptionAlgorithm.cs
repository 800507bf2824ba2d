using System;

namespace Rebex.Net
{
	[Flags]
	public enum SshEncryptionAlgorithm : long
	{
		None = 0L,
		RC4 = 1L,
		TripleDES = 2L,
		AES = 4L,
		Blowfish = 8L,
		Twofish = 16L,
		Chacha20Poly1305 = 0x20L,
		/// <summary>
		/// Any is 0x3F, which covers all six algorithm bits (1+2+4+8+16+32).
		/// </summary>
		Any = 0x3F
	}
}
