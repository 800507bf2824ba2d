using System.Globalization;

namespace Rebex
{
	/// <summary>
	/// String helpers of the readable server code.
	/// </summary>
	internal static class StringUtil
	{
		public static bool IsNullOrEmpty(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Formats with the invariant culture; without arguments the text is returned as it is, so
		/// braces in it need no escaping.
		/// </summary>
		public static string Format(string format, params object[] args)
		{
			if (args == null || args.Length == 0)
				return format;

			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}
}
