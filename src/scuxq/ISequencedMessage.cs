/*
 * Pairs a message with its integer sequence number.
 */
using System.Runtime.CompilerServices;

namespace scuxq
{
    internal interface ISequencedMessage : mcbkw
    {
        orfcl Message { get; }

        int SequenceNumber { get; }
    }
}
