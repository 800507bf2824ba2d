/*
 * Three result values, implicitly numbered 0, 1 and 2.
 */
namespace scuxq
{
    internal enum ResultKind
    {
        Result0,

        Result1,

        Result2
    }
}
