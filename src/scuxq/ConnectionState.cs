/*
 * Twenty connection states numbered from zero, State0 through State19, so default(ConnectionState)
 * is State0. Reordering the members would change their numeric values.
 */
namespace scuxq
{
    internal enum ConnectionState
    {
        State0,

        State1,

        State2,

        State3,

        State4,

        State5,

        State6,

        State7,

        State8,

        State9,

        State10,

        State11,

        State12,

        State13,

        State14,

        State15,

        State16,

        State17,

        State18,

        State19
    }
}
