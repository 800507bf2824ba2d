/*
 * Enumerations for TLS negotiation. They cover cipher suites, both as 64-bit selection masks and
 * as wire codes, and the cipher, MAC and key exchange parts. Protocol versions appear both as wire
 * numbers and as selectable flags, alongside curves, connection role, debug groups, chain mode and
 * client certificate policy. TlsCipherSuite, TlsVersion and TlsEllipticCurve are [Flags] sets
 * meant to be ORed; the rest hold one value. The two cipher suite enums use unrelated numbering,
 * so a suite's bit cannot be computed from its wire code.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Each suite is one bit of a long, in member order up to
	/// ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 at bit 52. The other two CHACHA20 suites use bits 58
	/// and 59, and DH_anon uses bits 53 to 55, 57 and 60 to 62. Bit 56 and the sign bit stay unset.
	/// </summary>
	[Flags]
	internal enum TlsCipherSuite : long
	{
		None = 0x0L,
		RSA_EXPORT_WITH_RC4_40_MD5 = 0x1L,
		RSA_WITH_RC4_128_MD5 = 0x2L,
		RSA_WITH_RC4_128_SHA = 0x4L,
		RSA_EXPORT_WITH_RC2_CBC_40_MD5 = 0x8L,
		RSA_EXPORT_WITH_DES40_CBC_SHA = 0x10L,
		RSA_WITH_DES_CBC_SHA = 0x20L,
		RSA_WITH_3DES_EDE_CBC_SHA = 0x40L,
		RSA_EXPORT1024_WITH_DES_CBC_SHA = 0x80L,
		RSA_EXPORT1024_WITH_RC4_56_SHA = 0x100L,
		RSA_WITH_AES_128_CBC_SHA = 0x200L,
		RSA_WITH_AES_256_CBC_SHA = 0x400L,
		DHE_DSS_EXPORT_WITH_DES40_CBC_SHA = 0x800L,
		DHE_DSS_WITH_DES_CBC_SHA = 0x1000L,
		DHE_DSS_WITH_3DES_EDE_CBC_SHA = 0x2000L,
		DHE_DSS_WITH_AES_128_CBC_SHA = 0x4000L,
		DHE_DSS_WITH_AES_256_CBC_SHA = 0x8000L,
		DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA = 0x10000L,
		DHE_DSS_EXPORT1024_WITH_RC4_56_SHA = 0x20000L,
		DHE_DSS_WITH_RC4_128_SHA = 0x40000L,
		DHE_RSA_EXPORT_WITH_DES40_CBC_SHA = 0x80000L,
		DHE_RSA_WITH_DES_CBC_SHA = 0x100000L,
		DHE_RSA_WITH_3DES_EDE_CBC_SHA = 0x200000L,
		DHE_RSA_WITH_AES_128_CBC_SHA = 0x400000L,
		DHE_RSA_WITH_AES_256_CBC_SHA = 0x800000L,
		RSA_WITH_AES_128_CBC_SHA256 = 0x1000000L,
		RSA_WITH_AES_256_CBC_SHA256 = 0x2000000L,
		DHE_DSS_WITH_AES_128_CBC_SHA256 = 0x4000000L,
		DHE_RSA_WITH_AES_128_CBC_SHA256 = 0x8000000L,
		DHE_DSS_WITH_AES_256_CBC_SHA256 = 0x10000000L,
		DHE_RSA_WITH_AES_256_CBC_SHA256 = 0x20000000L,
		ECDHE_RSA_WITH_AES_128_CBC_SHA = 0x40000000L,
		ECDHE_RSA_WITH_AES_256_CBC_SHA = 0x80000000L,
		ECDHE_RSA_WITH_AES_128_CBC_SHA256 = 0x100000000L,
		ECDHE_RSA_WITH_AES_256_CBC_SHA384 = 0x200000000L,
		ECDHE_RSA_WITH_3DES_EDE_CBC_SHA = 0x400000000L,
		ECDHE_RSA_WITH_RC4_128_SHA = 0x800000000L,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA = 0x1000000000L,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA = 0x2000000000L,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 = 0x4000000000L,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 = 0x8000000000L,
		ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA = 0x10000000000L,
		ECDHE_ECDSA_WITH_RC4_128_SHA = 0x20000000000L,
		RSA_WITH_AES_128_GCM_SHA256 = 0x40000000000L,
		RSA_WITH_AES_256_GCM_SHA384 = 0x80000000000L,
		DHE_RSA_WITH_AES_128_GCM_SHA256 = 0x100000000000L,
		DHE_RSA_WITH_AES_256_GCM_SHA384 = 0x200000000000L,
		DHE_DSS_WITH_AES_128_GCM_SHA256 = 0x400000000000L,
		DHE_DSS_WITH_AES_256_GCM_SHA384 = 0x800000000000L,
		ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 = 0x1000000000000L,
		ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 = 0x2000000000000L,
		ECDHE_RSA_WITH_AES_128_GCM_SHA256 = 0x4000000000000L,
		ECDHE_RSA_WITH_AES_256_GCM_SHA384 = 0x8000000000000L,
		ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 0x10000000000000L,
		ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256 = 0x400000000000000L,
		DHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 0x800000000000000L,
		DH_anon_WITH_RC4_128_MD5 = 0x4000000000000000L,
		DH_anon_WITH_3DES_EDE_CBC_SHA = 0x2000000000000000L,
		DH_anon_WITH_DES_CBC_SHA = 0x1000000000000000L,
		DH_anon_WITH_AES_256_CBC_SHA256 = 0x200000000000000L,
		DH_anon_WITH_AES_128_CBC_SHA256 = 0x80000000000000L,
		DH_anon_WITH_AES_128_CBC_SHA = 0x40000000000000L,
		DH_anon_WITH_AES_256_CBC_SHA = 0x20000000000000L,
		/// <summary>
		/// The presets are ORs of the bits above. Vulnerable holds exactly the non-anonymous RC4,
		/// export and single-DES suites. Vulnerable, Weak and Secure share no bit and together
		/// equal All, so a new non-anonymous suite belongs in one of them and in All.
		/// </summary>
		Common = 0x41F0C30C0000600L,
		Fast = 0xF0CC303000000L,
		Secure = 0xC1F3CC32B000000L,
		Weak = 0xC134D4E0E640L,
		Vulnerable = 0x208001F19BFL,
		/// <summary>
		/// Exactly the seven DH_anon bits; All contains none of them, so selecting All leaves
		/// anonymous suites out.
		/// </summary>
		Anonymous = 0x72E0000000000000L,
		All = 0xC1FFFFFFFFFFFFFL
	}
	/// <summary>
	/// Two-byte cipher suite codes from the TLS registry, as sent in hello messages. Members are
	/// not in numeric order: for example, the DHE_DSS codes 0x11 to 0x13 come after the ChaCha20
	/// codes 0xCCA8 to 0xCCAA.
	/// </summary>
	internal enum TlsCipherSuiteId
	{
		NULL = 0,
		RSA_EXPORT_WITH_RC4_40_MD5 = 3,
		RSA_WITH_RC4_128_MD5 = 4,
		RSA_WITH_RC4_128_SHA = 5,
		RSA_EXPORT_WITH_RC2_CBC_40_MD5 = 6,
		RSA_EXPORT_WITH_DES40_CBC_SHA = 8,
		RSA_WITH_DES_CBC_SHA = 9,
		RSA_WITH_3DES_EDE_CBC_SHA = 0xA,
		RSA_WITH_AES_128_CBC_SHA = 0x2F,
		RSA_WITH_AES_256_CBC_SHA = 0x35,
		RSA_EXPORT1024_WITH_DES_CBC_SHA = 0x62,
		RSA_EXPORT1024_WITH_RC4_56_SHA = 0x64,
		RSA_WITH_AES_128_CBC_SHA256 = 0x3C,
		RSA_WITH_AES_256_CBC_SHA256 = 0x3D,
		RSA_WITH_AES_128_GCM_SHA256 = 0x9C,
		RSA_WITH_AES_256_GCM_SHA384 = 0x9D,
		DHE_RSA_EXPORT_WITH_DES40_CBC_SHA = 0x14,
		DHE_RSA_WITH_DES_CBC_SHA = 0x15,
		DHE_RSA_WITH_3DES_EDE_CBC_SHA = 0x16,
		DHE_RSA_WITH_AES_128_CBC_SHA = 0x33,
		DHE_RSA_WITH_AES_256_CBC_SHA = 0x39,
		DHE_RSA_WITH_AES_128_CBC_SHA256 = 0x67,
		DHE_RSA_WITH_AES_256_CBC_SHA256 = 0x6B,
		DHE_RSA_WITH_AES_128_GCM_SHA256 = 0x9E,
		DHE_RSA_WITH_AES_256_GCM_SHA384 = 0x9F,
		DHE_DSS_WITH_AES_128_GCM_SHA256 = 0xA2,
		DHE_DSS_WITH_AES_256_GCM_SHA384 = 0xA3,
		ECDHE_ECDSA_WITH_RC4_128_SHA = 0xC007,
		ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA = 0xC008,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA = 0xC009,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA = 0xC00A,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 = 0xC023,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 = 0xC024,
		ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 = 0xC02B,
		ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 = 0xC02C,
		ECDHE_RSA_WITH_RC4_128_SHA = 0xC011,
		ECDHE_RSA_WITH_3DES_EDE_CBC_SHA = 0xC012,
		ECDHE_RSA_WITH_AES_128_CBC_SHA = 0xC013,
		ECDHE_RSA_WITH_AES_256_CBC_SHA = 0xC014,
		ECDHE_RSA_WITH_AES_128_CBC_SHA256 = 0xC027,
		ECDHE_RSA_WITH_AES_256_CBC_SHA384 = 0xC028,
		ECDHE_RSA_WITH_AES_128_GCM_SHA256 = 0xC02F,
		ECDHE_RSA_WITH_AES_256_GCM_SHA384 = 0xC030,
		ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 0xCCA8,
		ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256 = 0xCCA9,
		DHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 0xCCAA,
		DHE_DSS_EXPORT_WITH_DES40_CBC_SHA = 0x11,
		DHE_DSS_WITH_DES_CBC_SHA = 0x12,
		DHE_DSS_WITH_3DES_EDE_CBC_SHA = 0x13,
		DHE_DSS_WITH_AES_128_CBC_SHA = 0x32,
		DHE_DSS_WITH_AES_256_CBC_SHA = 0x38,
		DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA = 0x63,
		DHE_DSS_EXPORT1024_WITH_RC4_56_SHA = 0x65,
		DHE_DSS_WITH_RC4_128_SHA = 0x66,
		DHE_DSS_WITH_AES_128_CBC_SHA256 = 0x40,
		DHE_DSS_WITH_AES_256_CBC_SHA256 = 0x6A,
		DH_anon_WITH_RC4_128_MD5 = 0x18,
		DH_anon_WITH_DES_CBC_SHA = 0x1A,
		DH_anon_WITH_3DES_EDE_CBC_SHA = 0x1B,
		DH_anon_WITH_AES_128_CBC_SHA = 0x34,
		DH_anon_WITH_AES_256_CBC_SHA = 0x3A,
		DH_anon_WITH_AES_128_CBC_SHA256 = 0x6C,
		DH_anon_WITH_AES_256_CBC_SHA256 = 0x6D,
		/// <summary>
		/// 0xFF is the renegotiation_info signaling value, announcing secure renegotiation support
		/// rather than naming a cipher.
		/// </summary>
		EMPTY_RENEGOTIATION_INFO_SCSV = 0xFF
	}
	internal enum TlsBulkCipherAlgorithm
	{
		None,
		RC4,
		RC2,
		DES,
		TripleDES,
		AES,
		Twofish,
		Chacha20Poly1305
	}
	internal enum TlsMacAlgorithm
	{
		None,
		MD5,
		SHA1,
		SHA256,
		SHA384
	}
	/// <summary>
	/// Only None exists, so no compression method other than null can be expressed.
	/// </summary>
	internal enum TlsCompressionMethod
	{
		None
	}
	internal enum TlsKeyExchangeAlgorithm
	{
		None,
		RSA,
		DHE_RSA,
		DHE_DSS,
		DH_anon,
		ECDHE_RSA,
		ECDHE_ECDSA,
		ECDHE,
		DHE
	}
	/// <summary>
	/// Values are the wire version numbers: 768 is 0x0300 for SSL 3.0, and each later member adds
	/// one, so TLS13 is 772 (0x0304).
	/// </summary>
	internal enum TlsProtocol
	{
		None = 0,
		SSL30 = 768,
		TLS10,
		TLS11,
		TLS12,
		TLS13
	}
	/// <summary>
	/// One bit per version so several can be chosen; Any (0xE) is TLS10 | TLS11 | TLS12, leaving
	/// out SSL30 and TLS13.
	/// </summary>
	[Flags]
	internal enum TlsVersion
	{
		None = 0,
		SSL30 = 0x1,
		TLS10 = 0x2,
		TLS11 = 0x4,
		TLS12 = 0x8,
		TLS13 = 0x10,
		Any = 0xE
	}
	/// <summary>
	/// One bit per curve; All sets bits 0 to 38, covering the seven named curves (0x7F).
	/// </summary>
	[Flags]
	internal enum TlsEllipticCurve : long
	{
		None = 0x0L,
		NistP256 = 0x1L,
		NistP384 = 0x2L,
		NistP521 = 0x4L,
		BrainpoolP256R1 = 0x8L,
		BrainpoolP384R1 = 0x10L,
		BrainpoolP512R1 = 0x20L,
		Curve25519 = 0x40L,
		All = 0x7FFFFFFFFFL
	}
	internal enum TlsConnectionEnd
	{
		None,
		Server,
		Client
	}
	/// <summary>
	/// Not flags: StateChange (3) equals HandshakeMessage | Alert, so groups are compared by
	/// equality.
	/// </summary>
	internal enum TlsDebugEventGroup
	{
		Info = 0,
		HandshakeMessage = 0x1,
		Alert = 0x2,
		StateChange = 0x3,
		CipherSpec = 0x4
	}
	/// <summary>
	/// WithoutRoot is 0, the value an unset field takes.
	/// </summary>
	internal enum TlsCertificateChainMode
	{
		WithoutRoot = 0,
		LeafOnly,
		SuppliedChain
	}
	internal enum TlsCertificatePolicy
	{
		NoClientCertificate,
		AllowClientCertificate,
		RequireClientCertificate
	}
}
