/*
 * Seven capability bits in an unsigned int, from 1 through 0x40. All is 0x7F, all seven bits
 * together.
 */
using System;

namespace scuxq
{
    [Flags]
    internal enum CapabilityFlags : uint
    {
        Capability1 = 1u,

        Capability2 = 2u,

        Capability3 = 4u,

        Capability4 = 8u,

        Capability5 = 0x10u,

        Capability6 = 0x20u,

        Capability7 = 0x40u,

        All = 0x7Fu
    }
}
