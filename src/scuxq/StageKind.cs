/*
 * Five stages, implicitly numbered 0 to 4.
 */
namespace scuxq
{
    internal enum StageKind
    {
        Stage0,

        Stage1,

        Stage2,

        Stage3,

        Stage4
    }
}
