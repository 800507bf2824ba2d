/*
 * How TLS is started on a connection; explicit numbers 0 to 2, None the default.
 */
namespace Rebex.Net
{
	internal enum SslMode
	{
		None = 0,
		Implicit = 1,
		Explicit = 2
	}
}
