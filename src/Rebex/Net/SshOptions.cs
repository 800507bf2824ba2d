/*
 * SSH behaviour switches, one bit each so they combine; one sits at 0x1 and the rest start at
 * 0x10000.
 */
using System;

namespace Rebex.Net
{
	[Flags]
	internal enum SshOptions
	{
		None = 0,
		DoNotSplitChannelPackets = 0x1,
		WaitForServerWelcomeMessage = 0x10000,
		TryPasswordFirst = 0x20000,
		PostponeChannelClose = 0x40000,
		EnableSignaturePadding = 0x80000,
		EnsureKeyAcceptable = 0x100000
	}
}
