/*
 * Disposable signer that signs data with a key and a chosen hashing algorithm.
 */
using Rebex.Security.Cryptography;
using System;

namespace scuxq
{
    internal interface ISigner : IDisposable
    {
        shvtv Sign(ozhgb key, xxntc<byte> data, HashingAlgorithmId hashAlgorithm);
    }
}
