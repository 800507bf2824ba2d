using System;

namespace jalleza
{
	/// <summary>
	/// Byte-array helpers.
	/// </summary>
	internal static class ByteArrayHelper
	{
		/// <summary>
		/// Turns an unsigned big-endian number (such as a Diffie-Hellman shared secret) into the
		/// body of an SSH mpint: leading zero bytes are dropped, and one zero byte is put in front
		/// when the top bit is set, so the value stays positive.
		/// </summary>
		public static byte[] vrrbr(byte[] value)
		{
			int start = 0;
			while (start < value.Length && value[start] == 0)
			{
				start++;
			}

			int length = value.Length - start;
			bool pad = length > 0 && (value[start] & 0x80) != 0;
			byte[] result = new byte[length + (pad ? 1 : 0)];
			Buffer.BlockCopy(value, start, result, pad ? 1 : 0, length);
			return result;
		}

		/// <summary>
		/// Whether two arrays hold the same bytes; two nulls are equal.
		/// </summary>
		public static bool ugrwe(byte[] first, byte[] second)
		{
			if (first == null || second == null)
			{
				return first == second;
			}

			if (first.Length != second.Length)
			{
				return false;
			}

			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Writes a 32-bit value big-endian at the offset.
		/// </summary>
		public static void hyluc(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
	}
}
