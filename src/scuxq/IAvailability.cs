/*
 * Adds an IsAvailable flag to the inherited affze contract.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace scuxq
{
    internal interface IAvailability : affze
    {
        bool IsAvailable { get; }
    }
}
