/*
 * Connection states, compared by equality: as bits, Closed (5) would equal Connecting | Ready.
 */
namespace Rebex.Net
{
	internal enum SshState
	{
		None,
		Connecting,
		KeyExchange = 0x2,
		Ready = 0x4,
		Closed = 0x5
	}
}
