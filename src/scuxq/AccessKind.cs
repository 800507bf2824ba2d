/*
 * Numbered access kinds. The values skip 3 and 5, so an integer cast can produce a value with no
 * name.
 */
namespace scuxq
{
    internal enum AccessKind
    {
        Access0 = 0,

        Access1 = 1,

        Access2 = 2,

        Access4 = 4,

        Access6 = 6,

        Access7 = 7
    }
}
