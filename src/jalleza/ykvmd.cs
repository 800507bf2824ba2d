using System.Globalization;
using System.Text;

namespace jalleza
{
	/// <summary>
	/// Appends formatted text to a StringBuilder with the invariant culture.
	/// </summary>
	internal static class ykvmd
	{
		public static void kykka(StringBuilder sb, string format, object[] args)
		{
			sb.AppendFormat(CultureInfo.InvariantCulture, format, args);
		}

		public static void detqx(StringBuilder sb, string format, object arg)
		{
			sb.AppendFormat(CultureInfo.InvariantCulture, format, arg);
		}
	}
}
