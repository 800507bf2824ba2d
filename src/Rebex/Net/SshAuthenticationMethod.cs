using System;

namespace Rebex.Net
{
	[Flags]
	public enum SshAuthenticationMethod
	{
		None = 0,
		Password = 1,
		KeyboardInteractive = 2,
		PublicKey = 4,
		GssapiWithMic = 8,
		/// <summary>
		/// Any is 0xF, which is Password | KeyboardInteractive | PublicKey | GssapiWithMic
		/// (1+2+4+8).
		/// </summary>
		Any = 0xF
	}
}
