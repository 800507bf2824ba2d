using System;
using System.IO;

namespace jalleza
{
	/// <summary>
	/// Opens local files; errors go through the caller's exception factory.
	/// </summary>
	internal static class jvtel
	{
		/// <summary>
		/// Makes the exception to throw for a failed operation on path.
		/// </summary>
		public delegate Exception muiws(string path, Exception error);

		public static Stream qgqjf(string path, FileMode mode, FileAccess access, FileShare share, muiws generateException)
		{
			try
			{
				return new FileStream(path, mode, access, share);
			}
			catch (Exception ex)
			{
				if (generateException == null)
					throw;

				throw generateException(path, ex);
			}
		}
	}
}
