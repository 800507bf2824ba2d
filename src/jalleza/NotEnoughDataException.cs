using System;

namespace jalleza
{
	/// <summary>
	/// Thrown by <see cref="SshBuffer"/> when a read needs more bytes than remain before its end.
	/// </summary>
	internal class NotEnoughDataException : Exception
	{
		public NotEnoughDataException(string message)
			: base(message)
		{
		}
	}
}
