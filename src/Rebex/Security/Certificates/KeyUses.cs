/*
 * Values follow the X.509 key usage bit string read as bytes. Bit 0, DigitalSignature, is 0x80 at
 * the top of the first byte, and bit 8, DecipherOnly, is 0x8000.
 */
using System;

namespace Rebex.Security.Certificates
{
	[Flags]
	public enum KeyUses
	{
		DigitalSignature = 0x80,
		NonRepudiation = 0x40,
		KeyEncipherment = 0x20,
		DataEncipherment = 0x10,
		KeyAgreement = 0x8,
		KeyCertSign = 0x4,
		CrlSign = 0x2,
		EncipherOnly = 0x1,
		DecipherOnly = 0x8000
	}
}
