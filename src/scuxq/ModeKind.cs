/*
 * Three modes numbered 1 to 3; the default of zero is unnamed.
 */
namespace scuxq
{
    internal enum ModeKind
    {
        Mode1 = 1,

        Mode2,

        Mode3
    }
}
