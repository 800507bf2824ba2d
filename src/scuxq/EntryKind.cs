/*
 * Entry kinds 0 to 2 and 4 to 6; value 3 has no name because Entry4 restarts counting at 4.
 */
namespace scuxq
{
    internal enum EntryKind
    {
        Entry0,

        Entry1,

        Entry2,

        Entry4 = 4,

        Entry5,

        Entry6
    }
}
