/*
 * Six levels, explicitly numbered 0 through 5, with Level0 as the default.
 */
namespace scuxq
{
    internal enum LevelKind
    {
        Level0 = 0,

        Level1 = 1,

        Level2 = 2,

        Level3 = 3,

        Level4 = 4,

        Level5 = 5
    }
}
