using System;

namespace jalleza
{
	/// <summary>
	/// A subsystem channel failed: malformed framing, closed channel or a stalled send.
	/// </summary>
	internal class tzhcv : Exception
	{
		public tzhcv(string message)
			: base(message)
		{
		}
	}
}
