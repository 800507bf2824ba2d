/*
 * TLS 1.3 cipher suites valued as their two-byte wire codes 0x1301 to 0x1305, with None as 0.
 */
namespace Rebex.Net.Tls13
{
	internal enum StandardCipherSuite : ushort
	{
		None = 0,
		TLS_AES_128_GCM_SHA256 = 0x1301,
		TLS_AES_256_GCM_SHA384 = 0x1302,
		TLS_CHACHA20_POLY1305_SHA256 = 0x1303,
		TLS_AES_128_CCM_SHA256 = 0x1304,
		TLS_AES_128_CCM_8_SHA256 = 0x1305
	}
}
