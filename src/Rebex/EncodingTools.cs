using System.Text;

namespace Rebex
{
	/// <summary>
	/// Shared text encodings.
	/// </summary>
	internal static class EncodingTools
	{
		public static Encoding ASCII
		{
			get { return Encoding.ASCII; }
		}

		/// <summary>
		/// UTF-8 without a byte-order mark.
		/// </summary>
		public static Encoding UTF8
		{
			get { return utf8; }
		}

		private static readonly Encoding utf8 = new UTF8Encoding(false);

		public static Encoding GetEncoding(string name)
		{
			return Encoding.GetEncoding(name);
		}

		/// <summary>
		/// Decodes a part of a byte array.
		/// </summary>
		public static string iefoz(Encoding encoding, byte[] data, int offset, int count)
		{
			return encoding.GetString(data, offset, count);
		}
	}
}
