namespace jalleza
{
	/// <summary>
	/// Serializer of the TLS handshake <see cref="tjzop" /> message.
	/// </summary>
	internal class xarcz : wlwgp<tjzop>
	{
		protected override void bftyz(SshBuffer stream, tjzop message)
		{
			stream.zpmsz((byte)message.wkvrm);
		}
	}
}
