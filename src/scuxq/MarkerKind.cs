/*
 * Byte markers 0 to 2, with Unspecified at 255, the largest byte value.
 */
namespace scuxq
{
    internal enum MarkerKind : byte
    {
        Marker0 = 0,

        Marker1 = 1,

        Marker2 = 2,

        Unspecified = byte.MaxValue
    }
}
