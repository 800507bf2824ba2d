using System;

namespace jalleza
{
	/// <summary>
	/// The constructors only mirror those of Exception, passing the message and inner exception
	/// through unchanged.
	/// </summary>
	internal class ServerException : Exception
	{
		public ServerException()
		{
		}
		public ServerException(string message)
			: base(message)
		{
		}
		public ServerException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
