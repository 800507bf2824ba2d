/*
 * Three phases, 0 to 2, with Phase2 implicitly taking 2.
 */
namespace scuxq
{
    internal enum PhaseKind
    {
        Phase0 = 0,

        Phase1 = 1,

        Phase2
    }
}
