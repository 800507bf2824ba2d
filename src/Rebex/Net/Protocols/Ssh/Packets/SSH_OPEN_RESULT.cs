/*
 * Reason codes 1 to 4 for refusing an SSH channel open request, numbered as sent on the wire.
 */
namespace Rebex.Net.Protocols.Ssh.Packets
{
	internal enum SSH_OPEN_RESULT
	{
		SSH_OPEN_ADMINISTRATIVELY_PROHIBITED = 1,
		SSH_OPEN_CONNECT_FAILED,
		SSH_OPEN_UNKNOWN_CHANNEL_TYPE,
		SSH_OPEN_RESOURCE_SHORTAGE
	}
}
