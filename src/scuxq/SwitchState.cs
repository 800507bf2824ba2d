/*
 * Byte-sized on/off state, where Off is 0 and the default.
 */
namespace scuxq
{
    internal enum SwitchState : byte
    {
        Off,

        On
    }
}
