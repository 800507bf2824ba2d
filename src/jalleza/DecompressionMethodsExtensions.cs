namespace jalleza
{
	using System;
	using System.Linq;
	using System.Net;
	using System.Text;

	/// <summary>
	/// Extensions for <see cref="DecompressionMethods" />
	/// </summary>
	internal static class DecompressionMethodsExtensions
	{
		/// <summary>
		/// Parses <see cref="DecompressionMethods" /> to the list of values for
		/// the HTTP Accept-Encoding header.
		/// </summary>
		/// <param name="methods">Decompression methods.</param>
		/// <returns>HTTP coding methods.</returns>
		public static string ToAcceptEncoding(this DecompressionMethods methods)
		{
			// Output follows the order of codings, e.g. GZip | Deflate gives "gzip, deflate"; None
			// gives an empty string.
			return string.Join(", ", codings.Where(coding => methods.HasFlag(coding.Item1)).Select(coding => coding.Item2).ToArray());
		}
		/// <summary>
		/// Only methods listed here can appear in the header.
		/// </summary>
		private static Tuple<System.Net.DecompressionMethods, string>[] codings = { new Tuple<System.Net.DecompressionMethods, string>(DecompressionMethods.GZip, "gzip"), new Tuple<System.Net.DecompressionMethods, string>(DecompressionMethods.Deflate, "deflate") };

	}
}
