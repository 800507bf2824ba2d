/*
 * SSPI data representation, matching SECURITY_NETWORK_DREP (0) and SECURITY_NATIVE_DREP (0x10).
 */
namespace Rebex.Security.Authentication
{
	internal enum SspiDataRepresentation
	{
		Network = 0x0,
		Native = 0x10
	}
}
