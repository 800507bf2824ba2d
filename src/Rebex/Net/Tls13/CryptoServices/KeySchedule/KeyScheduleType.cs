/*
 * TLS 1.3 key schedule stages; None is 0, the value of an unset field.
 */
namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
	internal enum KeyScheduleType
	{
		None,
		EarlyData,
		Handshake,
		Application,
		HandshakeLimited,
		HandshakeWithAppSecretsEncryptor
	}
}
