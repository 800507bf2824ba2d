using System;

namespace jalleza
{
	/// <summary>
	/// A subsystem channel failed: malformed framing, closed channel or a stalled send.
	/// </summary>
	internal class SubsystemException : Exception
	{
		public SubsystemException(string message)
			: base(message)
		{
		}
	}
}
