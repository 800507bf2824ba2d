/*
 * Three sides, explicitly numbered 0, 1 and 2.
 */
namespace scuxq
{
    internal enum SideKind
    {
        Side0 = 0,

        Side1 = 1,

        Side2 = 2
    }
}
