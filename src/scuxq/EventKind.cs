/*
 * Event identifiers in three numbered ranges: 1 to 23, 101 to 105, and 200 to 201.
 */
namespace scuxq
{
    internal enum EventKind
    {
        Event1 = 1,

        Event2,

        Event3,

        Event4,

        Event5,

        Event6,

        Event7,

        Event8,

        Event9,

        Event10,

        Event11,

        Event12,

        Event13,

        Event14,

        Event15,

        Event16,

        Event17,

        Event18,

        Event19,

        Event20,

        Event21,

        Event22,

        Event23,

        /// <summary>
        /// Hex 0x65 is 101, and the next four members continue up to 105.
        /// </summary>
        Event101 = 0x65,

        Event102,

        Event103,

        Event104,

        Event105,

        /// <summary>
        /// Counting restarts at 200, so Event201 is 201.
        /// </summary>
        Event200 = 200,

        Event201
    }
}
