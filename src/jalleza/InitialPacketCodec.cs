namespace jalleza
{
	/// <summary>
	/// The codec a session starts with: no cipher, MAC or compression, sequence number zero.
	/// </summary>
	internal class InitialPacketCodec : PacketCodec
	{
		public InitialPacketCodec()
		{
		}
	}
}
