/*
 * Byte-sized compression kind that defines only None, with value zero.
 */
namespace scuxq
{
    internal enum CompressionKind : byte
    {
        None = 0
    }
}
