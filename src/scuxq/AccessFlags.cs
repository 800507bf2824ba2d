/*
 * Bit flags for read and write access, where ReadWrite is both bits: 1 | 2 = 3.
 */
using System;

namespace scuxq
{
    [Flags]
    internal enum AccessFlags
    {
        Read = 1,

        Write = 2,

        ReadWrite = 3
    }
}
