using System;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// Computes PSK binder values from a base key and the raw transcript data.
    /// </summary>
    internal class PskBinderCalculator : IPskBinderCalculator, IDisposable
    {
        private readonly HashServiceProvider m_hashServiceProvider;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="PskBinderCalculator"/> class.
        /// </summary>
        /// <param name="hashServiceProvider">The hash service provider.</param>
        public PskBinderCalculator(HashServiceProvider hashServiceProvider)
        {
            if (hashServiceProvider == null)
                throw new ArgumentNullException("hashServiceProvider");

            m_hashServiceProvider = hashServiceProvider;
            m_disposed = false;
        }

        /// <summary>
        /// Computes the binder value over the hash of the given transcript data.
        /// </summary>
        /// <param name="baseKey">The base key.</param>
        /// <param name="transcriptRawData">The raw transcript data.</param>
        /// <param name="hashingAlgorithmId">The hashing algorithm.</param>
        public PskBinderValue ComputeBinder(PskKeyEntity baseKey, ImmutableArray<byte> transcriptRawData, HashingAlgorithmId hashingAlgorithmId)
        {
            // Dispose only sets a flag, so this check is the only thing that stops use after
            // Dispose.
            this.ThrowIfDisposed();

            if (baseKey.IsValid == false)
                throw new ArgumentException("baseKey");

            if (transcriptRawData.IsEmpty)
                throw new ArgumentException("transcriptRawData");

            // The hash service is disposed after each binder, so a new one is created for every
            // call.
            using (var hashService = m_hashServiceProvider.Create(hashingAlgorithmId))
            {
                hashService.Update(transcriptRawData);
                HashValue transcriptHash = hashService.Hash;
                // The binder is computed like a Finished verify_data, keyed by the base key, over
                // the transcript hash.
                return new PskBinderValue(FinishedMessage.ComputeVerifyData(m_hashServiceProvider, baseKey, transcriptHash, hashingAlgorithmId));
            }
        }

        public void Dispose()
        {
            // Only a flag is set; the shared hash provider is not owned here and is not disposed.
            m_disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (m_disposed)
            {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }
    }
}
