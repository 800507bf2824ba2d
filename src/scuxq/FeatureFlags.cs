/*
 * Feature bits, where All is 0x627, the sum of every named bit: 1 + 2 + 4 + 0x20 + 0x200 + 0x400.
 */
using System;

namespace scuxq
{
    [Flags]
    internal enum FeatureFlags
    {
        Feature1 = 1,

        Feature2 = 2,

        Feature4 = 4,

        Feature32 = 0x20,

        Feature512 = 0x200,

        Feature1024 = 0x400,

        All = 0x627
    }
}
