/*
 * Builds a per-record nonce from a static IV and a 64-bit sequence number, writing in place into
 * the given nonce buffer.
 */
namespace jalleza
{
	internal static class mxkhy
	{
		public static void jubwo(holxl<byte> iv, holxl<byte> nonce, ulong sequenceNumber)
		{
			byte[] ivBytes = iv.gaobb;
			byte[] array = nonce.gaobb;
			// For a 12-byte nonce num is 4: bytes 0-3 are zeroed, sequence 1 puts 0x01 in byte 11,
			// and then the first iv.kgqrq bytes are XORed with the IV. That covers all 12 bytes
			// when pdxuh has sized the nonce to the IV.
			int num = array.Length - 8;
			uint num2 = (uint)(sequenceNumber >> 56);
			array[num] = (byte)num2;
			uint num3 = (uint)(sequenceNumber >> 48);
			array[num + 1] = (byte)num3;
			uint num4 = (uint)(sequenceNumber >> 40);
			array[num + 2] = (byte)num4;
			uint num5 = (uint)(sequenceNumber >> 32);
			array[num + 3] = (byte)num5;
			uint num6 = (uint)(sequenceNumber >> 24);
			array[num + 4] = (byte)num6;
			uint num7 = (uint)(sequenceNumber >> 16);
			array[num + 5] = (byte)num7;
			uint num8 = (uint)(sequenceNumber >> 8);
			array[num + 6] = (byte)num8;
			array[num + 7] = (byte)sequenceNumber;
			for (int i = 0; i < num; i++)
			{
				array[i] = 0;
			}
			for (int j = 0; j < iv.kgqrq; j++)
			{
				array[j] ^= ivBytes[j];
			}
		}
	}
}
