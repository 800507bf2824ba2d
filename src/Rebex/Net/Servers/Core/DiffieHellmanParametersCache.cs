/*
 * Keeps pools of Diffie-Hellman parameters keyed by their measured key size and hands them out in
 * rotation. A configurable range, at most 512 to 4096 bits, bounds the accepted sizes. Whenever
 * the range changes, the sizes in range that are multiples of 512 are recomputed into
 * supportedKeySizes. Add imports parameters to learn their real size before filing them.
 * GetDiffieHellmanParameters returns a cached entry, or on a miss generates, stores and returns a
 * fresh one.
 */
namespace Rebex.Net.Servers.Core
{
    using Rebex.Security.Cryptography;
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;

    /// <summary>
    /// Cache of Diffie-Hellman parameters, grouped by key size.
    /// </summary>
    public class DiffieHellmanParametersCache
    {
        private int minKeySize;
        private int maxKeySize;
        /// <summary>
        /// A list for a size is created on its first add and removed only by Clear.
        /// </summary>
        private Dictionary<int, List<DiffieHellmanParameters>> cache;

        private int[] supportedKeySizes;
        /// <summary>
        /// One counter is shared by every size and advanced on each cache hit; Clear does not reset
        /// it.
        /// </summary>
        private int nextIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiffieHellmanParametersCache"/> class.
        /// </summary>
        public DiffieHellmanParametersCache()
        {
            this.minKeySize = 0x200;
            this.maxKeySize = 0x1000;
            this.cache = new Dictionary<int, List<DiffieHellmanParameters>>();
            this.UpdateSupportedKeySizes();
        }

        public void SetDiffieHellmanKeySizeRange(int minKeySize, int maxKeySize)
        {
            // Bounds need not be multiples of 512: a range of 1000 to 3000 is accepted and yields
            // supported sizes 1024, 1536, 2048 and 2560. Entries already cached are kept, but
            // CheckKeySize rejects lookups for sizes now out of range.
            if ((minKeySize < 0x200) || ((maxKeySize > 0x1000) || (maxKeySize < minKeySize)))
            {
                throw new InvalidOperationException("Invalid key size range.");
            }
            this.minKeySize = minKeySize;
            this.maxKeySize = maxKeySize;
            this.UpdateSupportedKeySizes();
        }

        public void GetDiffieHellmanKeySizeRange(out int minKeySize, out int maxKeySize)
        {
            minKeySize = this.minKeySize;
            maxKeySize = this.maxKeySize;
        }

        private void UpdateSupportedKeySizes()
        {
            List<int> list = new List<int>();
            // Candidates are the eight multiples of 512 from 512 to 4096, so the result is
            // ascending and a subset of them.
            int[] numArray = new int[] { 0x200, 0x400, 0x600, 0x800, 0xa00, 0xc00, 0xe00, 0x1000 };
            foreach (int num in numArray)
            {
                if (this.IsSupportedKeySize(num))
                {
                    list.Add(num);
                }
            }
            this.supportedKeySizes = list.ToArray();
        }

        /// <summary>
        /// Determines whether the specified key size is supported.
        /// </summary>
        /// <param name="keySize">Size of the key.</param>
        public bool IsSupportedKeySize(int keySize)
        {
            // Masking with 0x1ff keeps the low nine bits, so any size that is not a multiple of
            // 512 fails: 1536 passes, while 1000 leaves 488 and is rejected.
            if ((keySize & 0x1ff) != 0)
            {
                return false;
            }
            if (keySize < this.minKeySize)
            {
                return false;
            }
            if (keySize > this.maxKeySize)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Filters the precomputed ascending list. With range 1024 to 3072 and minSize 2000 it
        /// returns 2048, 2560 and 3072, and an empty array when minSize exceeds the maximum.
        /// </summary>
        public int[] GetSupportedKeySizes(int minSize)
        {
            List<int> list = new List<int>();
            foreach (int num in this.supportedKeySizes)
            {
                if (num >= minSize)
                {
                    list.Add(num);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Same three rules as IsSupportedKeySize, but each failure throws with its own message
        /// instead of returning false.
        /// </summary>
        private void CheckKeySize(int keySize)
        {
            if ((keySize & 0x1ff) != 0)
            {
                throw new InvalidOperationException("Key cache only supports key sizes that are multiple of 512.");
            }
            if (keySize < this.minKeySize)
            {
                throw new InvalidOperationException("Key is too short.");
            }
            if (keySize > this.maxKeySize)
            {
                throw new InvalidOperationException("Key is too long.");
            }
        }

        /// <summary>
        /// Gets the Diffie-Hellman parameters for the specified key size.
        /// </summary>
        /// <param name="keySize">Size of the key.</param>
        public DiffieHellmanParameters GetDiffieHellmanParameters(int keySize)
        {
            List<DiffieHellmanParameters> list;
            this.CheckKeySize(keySize);
            // On a hit, entries are handed out round-robin by the shared counter; with three
            // entries and nextIndex 4, index 1 is returned and the counter becomes 5.
            this.cache.TryGetValue(keySize, out list);
            if (list == null)
            {
                DiffieHellmanParameters p;
                p = AsymmetricKeyAlgorithm.GenerateDiffieHellmanParameters(keySize);
                // The generated parameters go through Add, so they are measured and filed like
                // caller-supplied ones.
                this.Add(p);
                return p;
            }
            return list[this.nextIndex++ % list.Count];
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            this.cache.Clear();
        }

        /// <summary>
        /// Adds the specified Diffie-Hellman parameters.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Key not supported.</exception>
        /// <param name="parameters">The Diffie-Hellman parameters.</param>
        public void Add(DiffieHellmanParameters parameters)
        {
            using (AsymmetricKeyAlgorithm algorithm = new AsymmetricKeyAlgorithm())
            {
                try
                {
                    // Importing is how the real key size is obtained. Parameters the algorithm
                    // cannot load surface as InvalidOperationException, with the original as the
                    // inner exception.
                    algorithm.ImportKey(parameters);
                }
                catch (CryptographicException exception)
                {
                    throw new InvalidOperationException("Key not supported.", exception);
                }
                int keySize = algorithm.KeySize;
                this.svgxc(parameters, keySize);
            }
        }

        internal void svgxc(DiffieHellmanParameters parameters, int keySize)
        {
            // Appends without checking for duplicates, so adding the same parameters twice stores
            // them twice.
            this.CheckKeySize(keySize);
            List<DiffieHellmanParameters> list;
            this.cache.TryGetValue(keySize, out list);
            if (list == null)
            {
                list = new List<DiffieHellmanParameters>();
                this.cache.Add(keySize, list);
            }
            list.Add(parameters);
        }
    }
}
