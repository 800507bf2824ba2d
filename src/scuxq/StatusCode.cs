/*
 * Status codes 0 to 15 plus Unknown at -1. Because of that, default(StatusCode) is Status0, not
 * Unknown.
 */
namespace scuxq
{
    internal enum StatusCode
    {
        Unknown = -1,

        Status0 = 0,

        Status1 = 1,

        Status2 = 2,

        Status3 = 3,

        Status4 = 4,

        Status5 = 5,

        Status6 = 6,

        Status7 = 7,

        Status8 = 8,

        Status9 = 9,

        Status10 = 10,

        Status11 = 11,

        Status12 = 12,

        Status13 = 13,

        Status14 = 14,

        Status15 = 15
    }
}
