using System.Globalization;

namespace jalleza
{
	/// <summary>
	/// String helpers that format with the invariant culture (the same role as
	/// StringHelper.FormatInvariant and FormatIfArgs in another version of the code).
	/// </summary>
	internal static class apdrl
	{
		public static string kmceu(string format, object arg0)
		{
			return string.Format(CultureInfo.InvariantCulture, format, arg0);
		}

		public static string esukn(string format, object arg0, object arg1)
		{
			return string.Format(CultureInfo.InvariantCulture, format, arg0, arg1);
		}

		public static string vhwvm(string format, object arg0, object arg1, object arg2)
		{
			return string.Format(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
		}

		public static string xrqkm(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// With no arguments the text is returned as is, so a logged message that holds braces
		/// cannot fail to format.
		/// </summary>
		public static string dagav(string format, params object[] args)
		{
			if (args == null || args.Length == 0)
			{
				return format;
			}

			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static bool mmatq(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		public static char mtfta(char value)
		{
			return char.ToLowerInvariant(value);
		}
	}
}
