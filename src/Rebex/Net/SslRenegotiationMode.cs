/*
 * TLS renegotiation setting; Disabled is 0, so an unset field holds Disabled.
 */
namespace Rebex.Net
{
	internal enum SslRenegotiationMode
	{
		Disabled,
		Enabled,
		SecureOnly
	}
}
