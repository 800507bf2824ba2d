/*
 * Verifies a signature over data with a key and hash algorithm. Compute derives bytes from the key
 * and signature alone.
 */
using Rebex.Security.Cryptography;
using System;

namespace scuxq
{
    internal interface IVerifier : IDisposable
    {
        bool Verify(ozhgb key, zttfb signature, xxntc<byte> data, HashingAlgorithmId hashAlgorithm);

        xxntc<byte> Compute(ozhgb key, zttfb signature, HashingAlgorithmId hashAlgorithm);
    }
}
