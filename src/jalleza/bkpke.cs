/*
 * Derives key bytes from a password and salt using the PBKDF2 scheme. Each output block is an HMAC
 * over the salt and a big-endian block counter, chained through the iteration count and XORed
 * together. The constructors build the HMAC from a chosen hash, SHA-1 when none is given, and the
 * Salt and Iterations setters each restart derivation. GetBytes first serves bytes left over from
 * the current block and then computes further blocks, so successive calls continue one output
 * stream until Reset or a setter starts it again at block 1.
 */
using System;
using System.Text;
using Rebex.Security.Cryptography;

namespace jalleza
{ 
    internal class bkpke : System.Security.Cryptography.DeriveBytes
    {
        #region Initialization Implementation
        
        /// <summary>
        /// Uses 1000 iterations. The random salt of saltSize bytes must be at least 8 bytes long,
        /// or the Salt setter throws.
        /// </summary>
        public bkpke(string password, int saltSize) : this(password, saltSize, 1000)
        {
        }
        
        public bkpke(string password, byte[] salt) : this(password, salt, 1000)
        {
        }
        
        public bkpke(string password, int saltSize, int iterations) : this(HashingAlgorithmId.SHA1, password, saltSize, iterations)
        {
        }

        internal bkpke(HashingAlgorithmId hashingAlgorithmId, string password, int saltSize, int iterations)
        {
            if (saltSize < 0)
                throw new ArgumentOutOfRangeException("saltSize");

            if (password == null)
                throw new ArgumentNullException("password");

            byte[] data = new byte[saltSize];
            CryptoHelper.CreateRandomNumberGenerator().GetBytes(data);
            // Salt and Iterations are assigned before hashLength is known, so their setters run
            // resetState with a zero-length buffer. The resetState call at the end rebuilds the
            // buffer at the real hash length.
            Salt = data;
            Iterations = iterations;
            IHashTransform transform = new HashingAlgorithm(hashingAlgorithmId).CreateTransform();
            hmac = new HMAC(transform, Encoding.UTF8.GetBytes(password));
            // hashLength is the size of each derived block in bytes; for example, SHA-1's 160 bits
            // give 20.
            hashLength = transform.HashSize / 8;
            resetState();
        }
        
        public bkpke(string password, byte[] salt, int iterations) : this(HashingAlgorithmId.SHA1, Encoding.UTF8.GetBytes(password), salt, iterations)
        {
        }

        internal bkpke(HashingAlgorithmId hashingAlgorithmId, string password, byte[] salt, int iterations)
        : this(hashingAlgorithmId, Encoding.UTF8.GetBytes(password), salt, iterations)
        {
        }
        
        public bkpke(byte[] password, byte[] salt, int iterations) : this(HashingAlgorithmId.SHA1, password, salt, iterations)
        {
        }

        /// <summary>
        /// Uses the password bytes directly as the HMAC key. Null and short salts are left to the
        /// Salt setter to reject.
        /// </summary>
        internal bkpke(HashingAlgorithmId hashingAlgorithmId, byte[] password, byte[] salt, int iterations)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            Salt = salt;
            Iterations = iterations;
            IHashTransform transform = new HashingAlgorithm(hashingAlgorithmId).CreateTransform();
            hmac = new HMAC(transform, password);
            hashLength = transform.HashSize / 8;
            resetState();
        }

        #endregion

        #region Implementation of Dynamic Algorithm

        /// <summary>
        /// Computes the block numbered by block. U1 is the HMAC of the salt followed by the 4-byte
        /// counter, each later U is the HMAC of the previous one, and all of them are XORed into
        /// the result. With iterations at 1 the loop does not run and U1 is returned as it is.
        /// Advancing block afterwards makes the next call yield the following block.
        /// </summary>
        private byte[] computeBlock()
        {
            byte[] bigendianBlock = BitConverter.GetBytes(block);

            // BitConverter gives host byte order, but the counter must be written most significant
            // byte first; block 1 becomes 00 00 00 01.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bigendianBlock, 0, bigendianBlock.Length);

            hmac.TransformBlock(salt, 0, salt.Length, salt, 0);
            hmac.TransformFinalBlock(bigendianBlock, 0, bigendianBlock.Length);

            byte[] U = hmac.Hash;
            // Resets the HMAC after the streamed TransformBlock and TransformFinalBlock pair, so
            // the ComputeHash calls below start from a fresh state.
            hmac.Initialize();

            byte[] result = U;

            for (int count = 2; count <= iterations; count++)
            {
                U = hmac.ComputeHash(U);
                for (int i = 0; i < hashLength; i++)
                    result[i] ^= U[i];
            }
            
            block++;	// increment block counter

            return result;
        }

        /// <summary>
        /// Zeroes the old buffer before dropping it, then restarts at block 1 with nothing
        /// buffered, so the next GetBytes begins the output stream again from its first byte.
        /// </summary>
        private void resetState()
        {
            if (buffer != null)
                Array.Clear(buffer, 0, buffer.Length);
            buffer = new byte[hashLength];
            block = 1;
            bufferOffset = 0;
            bufferLength = 0;
        }

        #endregion

        #region Implementation of DataRequest
        
        /// <summary>
        /// Resets the state...
        /// </summary>
        public override void Reset()
        {
            // Clear the various buffers
            resetState();
        }

        /// <summary>
        /// Returns the next cb bytes of the stream. Traced with SHA-1: GetBytes(30) takes all of
        /// block 1 and 10 bytes of block 2, keeping the other 10 in buffer. A following GetBytes(5)
        /// takes 5 of those and moves bufferOffset to 5, and a further GetBytes(5) uses the last 5
        /// and empties the buffer.
        /// </summary>
        public override byte[] GetBytes(int cb)
        {
            if (cb <= 0)
                throw new ArgumentOutOfRangeException("cb");

            byte[] ret = new byte[cb];

            int remaining = bufferLength - bufferOffset;

            int offset = 0;

            if (remaining > 0)
            {
                // Strictly less than: when cb equals the buffered amount, the code below empties
                // the buffer and the loop does not run.
                if (cb < remaining)
                {
                    Array.Copy(buffer, bufferOffset, ret, 0, cb);
                    bufferOffset += cb;
                    return ret;
                }

                Array.Copy(buffer, bufferOffset, ret, 0, remaining);
                offset += remaining;
                bufferOffset = 0;
                bufferLength = 0;
            }

            // bufferOffset is always 0 when this loop runs, because buffered data is either absent
            // or has just been fully used, so leftovers are stored from the buffer's start.
            while (offset < cb)
            {
                byte[] remainder = computeBlock();
                remaining = cb - offset;

                // This is the last block needed: its first remaining bytes finish ret, and the
                // rest stays buffered for the next call.
                if (remaining <= hashLength)
                {
                    Array.Copy(remainder, 0, ret, offset, remaining);
                    Array.Copy(remainder, remaining, buffer, bufferOffset, hashLength - remaining);
                    bufferLength += hashLength - remaining;
                    return ret;
                }

                Array.Copy(remainder, 0, ret, offset, hashLength);
                offset += hashLength;
            }
            
            return ret;
        }

        /// <summary>
        /// Gets or sets the number of iterations for the operation. The minimum value for this property is 1.
        /// </summary>
        public int Iterations
        {
            get
            {
                return iterations;
            }
            set
            {
                // Rejects zero and negative counts. Changing the count restarts the output stream.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                
                iterations = value;
                resetState();
            }
        }

        /// <summary>
        /// Gets or sets the salt to generate the key bytes from. The salt must be at least 8 bytes long.
        /// </summary>
        public byte[] Salt
        {
            get
            {
                // Returns a copy, so callers can only change the salt in use through the setter.
                return (byte[])salt.Clone();
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                if (value.Length < 8)
                    throw new ArgumentException("Not enough data.", "value");

                salt = (byte[])value.Clone();
                resetState();
            }
        }

        #endregion

        #region Attribute declarations

        private System.Security.Cryptography.KeyedHashAlgorithm hmac;
        private int hashLength; // hash result length
        private int iterations;
        private byte[] salt;
        private uint block; // Numbered from 1
        private int bufferOffset; // offset to unused buffered data to process
        private int bufferLength; // length of this buffered data
        private byte[] buffer;

        #endregion
    }
}
