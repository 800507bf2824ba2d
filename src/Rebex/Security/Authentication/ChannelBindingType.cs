/*
 * Channel binding kinds; Invalid is 0, the value of an unset field.
 */
namespace Rebex.Security.Authentication
{
	internal enum ChannelBindingType
	{
		Invalid,
		TlsUnique,
		TlsServerEndPoint
	}
}
