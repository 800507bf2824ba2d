/*
 * Five option bits, where None is zero and All is 0x1F, every bit set.
 */
using System;

namespace scuxq
{
    [Flags]
    internal enum OptionFlags
    {
        None = 0,

        Option1 = 1,

        Option2 = 2,

        Option3 = 4,

        Option4 = 8,

        Option5 = 0x10,

        All = 0x1F
    }
}
