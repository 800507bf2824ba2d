/*
 * Command identifiers numbered from 1. Each later member counts up by one, so Command20 is 20 and
 * zero names no command.
 */
namespace scuxq
{
    internal enum CommandKind
    {
        Command1 = 1,

        Command2,

        Command3,

        Command4,

        Command5,

        Command6,

        Command7,

        Command8,

        Command9,

        Command10,

        Command11,

        Command12,

        Command13,

        Command14,

        Command15,

        Command16,

        Command17,

        Command18,

        Command19,

        Command20
    }
}
