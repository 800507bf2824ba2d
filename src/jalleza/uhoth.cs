namespace jalleza
{
	/// <summary>
	/// Which end of the SSH connection a session plays. SshKeyExchange.xracn takes the value 1 as the side
	/// whose own KEXINIT is the one the KexInitPacket negotiation methods are called on, which KexInitPacket
	/// requires to be the server's; so the server is 1.
	/// </summary>
	internal enum uhoth
	{
		zzdne = 0,
		riwkk = 1
	}
}
