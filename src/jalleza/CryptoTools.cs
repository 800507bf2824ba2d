/*
 * Static byte helpers: a big-endian 32-bit read, a length that skips leading zero bytes, an
 * element-wise array comparison, and random bytes. The random bytes come from a shared 1024-byte
 * pool, which is refilled from one generator only once every byte in it has been handed out.
 */
using System;
using System.Security.Cryptography;

using Rebex.Security.Cryptography;

namespace jalleza
{
    internal abstract class CryptoTools
    {
        /// <summary>
        /// Shared state for GetRandomBytes: available counts unused bytes at the end of buffer and
        /// starts at 0, so the first request fills the pool.
        /// </summary>
        private static class RandomPool
        {
            public static System.Security.Cryptography.RandomNumberGenerator generator;

            public static byte[] buffer;

            public static int available;

            static RandomPool()
            {
                System.Security.Cryptography.RandomNumberGenerator randomNumberGenerator = CryptoHelper.CreateRandomNumberGenerator();
                buffer = new byte[1024];
                generator = randomNumberGenerator;
                available = 0;
            }
        }

        private const int PoolSize = 1024;

        private CryptoTools()
        {
        }

        public static uint ReadUInt32BigEndian(byte[] source, int offset)
        {
            // Most significant byte first, so 01 02 03 04 gives 0x01020304; the shifted parts
            // never overlap, so adding them equals OR-ing them.
            return ((uint)source[offset] << 24) + ((uint)source[offset + 1] << 16) + ((uint)source[offset + 2] << 8) + source[offset + 3];
        }

        public static void GetRandomBytes(byte[] pool, int offset, int length)
        {
            // The lock covers refills and the available counter, so concurrent callers are not
            // handed the same pool bytes.
            lock (RandomPool.generator)
            {
                while (length > 0)
                {
                    if (RandomPool.available == 0)
                    {
                        RandomPool.generator.GetBytes(RandomPool.buffer);
                        RandomPool.available = 1024;
                    }
                    int num = length;
                    if (num > RandomPool.available)
                    {
                        num = RandomPool.available;
                    }
                    // Unused bytes begin at 1024 minus available. For example, 1500 bytes from an
                    // empty pool takes 1024, refills, then takes 476 and leaves 548.
                    Array.Copy(RandomPool.buffer, 1024 - RandomPool.available, pool, offset, num);
                    length -= num;
                    offset += num;
                    RandomPool.available -= num;
                }
            }
        }

        public static int GetSignificantLength(byte[] s)
        {
            if (s == null)
            {
                return 0;
            }
            int num = s.Length;
            int num2 = 0;
            // Only leading zero bytes are dropped, so {0,0,5,0} gives 2, and an all-zero or empty
            // array gives 0.
            while (num2 < s.Length && s[num2] == 0)
            {
                num--;
                num2++;
            }
            return num;
        }

        public static bool AreEqual(byte[] x, byte[] y)
        {
            // Returns false when either array is null, even when both are; otherwise it stops at
            // the first differing byte.
            if (x != null && y != null)
            {
                if (x.Length != y.Length)
                {
                    return false;
                }
                for (int i = 0; i < x.Length; i++)
                {
                    if (x[i] != y[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
