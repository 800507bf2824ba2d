/*
 * Three direction values, 0 to 2, with Direction0 as the default.
 */
namespace scuxq
{
    internal enum DirectionKind
    {
        Direction0,

        Direction1,

        Direction2
    }
}
