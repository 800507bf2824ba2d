/*
 * Serializes into an SshBuffer: WriteParts writes a dnvcd's three fields in fixed order, and
 * WriteBuffer writes contiguous bytes directly or recurses through each part in ncevh.
 */
namespace jalleza
{
	internal static class PacketWriterExtensions
	{
		
		public static void WriteParts(this SshBuffer writer, dnvcd value)
		{
			writer.zpmsz(value.uaxjo);
			writer.zpmsz(value.vqwyc);
			writer.zpmsz(value.wtpwk);
		}

		
		public static void WriteBuffer(this SshBuffer writer, holxl<byte> buffer)
		{
			if (buffer.ljzfm)
			{
				return;
			}
			if (buffer.msenp)
			{
				writer.cdsyd(buffer.gaobb, buffer.lcqmj, buffer.enwcm);
				return;
			}
			foreach (holxl<byte> part in buffer.ncevh)
			{
				writer.WriteBuffer(part);
			}
		}
	}
}
