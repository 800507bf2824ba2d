/*
 * Six key kinds, explicitly numbered 0 through 5.
 */
namespace scuxq
{
    internal enum KeyKind
    {
        Kind0 = 0,

        Kind1 = 1,

        Kind2 = 2,

        Kind3 = 3,

        Kind4 = 4,

        Kind5 = 5
    }
}
