/*
 * Two-state value stored in one byte, with State0 as the zero default.
 */
namespace scuxq
{
    internal enum BinaryState : byte
    {
        State0 = 0,

        State1
    }
}
