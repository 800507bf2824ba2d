/*
 * Byte message kinds 1 to 5; zero has no name.
 */
namespace scuxq
{
    internal enum MessageKind : byte
    {
        Message1 = 1,

        Message2,

        Message3,

        Message4,

        Message5 
    }
}
