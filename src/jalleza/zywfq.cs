/*
 * Computes a 16-byte Poly1305 authenticator over a message under a 32-byte key, as a
 * hash-algorithm subclass. setKey splits the key into two clamped multiplier words and two words
 * added at the end, and zeroes the accumulator. HashCore and the other block entry points feed
 * data through update, which buffers partial 16-byte blocks and passes whole ones to
 * encryptCounter; there each block is added, then the sum is multiplied and reduced modulo 2^130 -
 * 5. encryptFinal pads any buffered tail, reduces the accumulator, adds the final key words and
 * caches the tag. From then on decryptionNotEncryption makes each later finalization return that
 * same tag until setKey runs again.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace jalleza
{
    internal class zywfq : qpcez
    {
        #region constants

        private const UInt32 SizeAllBitsSetUInt32 = 0xFFFFFFFF;

        #endregion

        #region Initialization stuff

        public zywfq()
        {
        }

        /// <summary>
        /// The key must be 32 bytes. The parameterless constructor leaves the object with no key
        /// and no buffer until inerz supplies one.
        /// </summary>
        public zywfq(holxl<byte> key)
        {
            this.setKey(key);
        }

        #endregion

        #region Destructors and other "cleanup" methods

        public override void Initialize()
        {
        }

        #endregion


        #region Produce the hash

        /// <summary>
        /// True once encryptFinal has produced the tag for the current key.
        /// </summary>
        public override bool mhero
        {
            get
            {
                return decryptionNotEncryption;
            }
        }

        /// <summary>
        /// Allocates the 16-byte tag array and passes it to iujbe. HashFinal returns this array.
        /// </summary>
        public override byte[] GetHash()
        {
            byte[] hash = new byte[16];
            iujbe((holxl<byte>)hash);
            return hash;
        }

        public override void Reset()
        {
            
        }
        #endregion

        /// <summary>
        /// Rekeying goes through setKey, which discards any message in progress.
        /// </summary>
        protected override void inerz(holxl<byte> key)
        {
            setKey(key);
        }

        /// <summary>
        /// Absorbs one whole 16-byte block, given as its low and high 64-bit words, with the extra
        /// 2^128 term added.
        /// </summary>
        protected override void maxut(ulong low, ulong high)
        {
            encryptCounter(low, high, true);
        }

        protected override void zwhdt(byte[] array, int ibStart, int cbSize, bool finalPartialBlockIsIncluded)
        {
            update(array, ibStart, cbSize, finalPartialBlockIsIncluded);
        }

        /// <summary>
        /// Carries a partial block across calls in buffer. Traced as non-final input: with 4 bytes
        /// buffered and 14 arriving, remainingBytes is 18, so 12 of them complete the buffered
        /// block, which is then absorbed and cleared. The 2 bytes left are fewer than 16, so no
        /// whole block follows, and they become the new buffered tail with bufferLength 2.
        /// </summary>
        private void update(byte[] array, int ibStart, int cbSize, bool finalPartialBlockIsIncluded)
        {
            holxl<byte> data = fzfnn.tgcpe(array, ibStart, cbSize);
            var remainingBytes = data.kgqrq + bufferLength;
            // Fewer than 16 bytes are available in total and more may come, so nothing can be
            // absorbed yet.
            if (!finalPartialBlockIsIncluded && remainingBytes < 16)
            {
                // just accumulate the 'buffer'
                data.mkxpz(fzfnn.yhxoc(buffer, bufferLength));
                bufferLength += data.kgqrq;
                return;
            }

            // Completes the buffered block from the front of the new data before any whole blocks
            // are absorbed, which keeps the bytes in message order.
            if (remainingBytes >= 16 && bufferLength > 0)
            {
                var buflen = 16 - bufferLength;
                var step1 = data.vodjp(0, buflen);
                step1.mkxpz(fzfnn.tgcpe(buffer, bufferLength, buflen));
                data = data.dftbs(buflen);
                encryptBlock(fzfnn.tgcpe(buffer, 0, 16), true);
                checkFinalBlockEncrypted();
                bufferLength = 0;
            }

            // eliminating the modulo remainder
            var rest = data.kgqrq & 15; // modulo by 16 bytes
            // Absorbs all whole blocks in one call; for example, 37 bytes give 32 here and a rest
            // of 5.
            if (data.kgqrq >= 16)
            {
                encryptBlock(data.vodjp(0, data.kgqrq - rest), true);
            }

            // The data is now multiple of 16 bytes                    
            // anything remaining?
            if (rest <= 0)
                return;

            var step2 = data.vodjp(data.kgqrq - rest, rest);
            step2.mkxpz(fzfnn.hrnif(buffer));
            // When the caller marks this as the final piece, the tail is absorbed now from the
            // buffer as a full 16-byte block instead of being kept.
            if (finalPartialBlockIsIncluded)
            {
                encryptBlock(fzfnn.tgcpe(buffer, 0, 16), true);
                checkFinalBlockEncrypted();
                bufferLength = 0;
                return;
            }

            bufferLength += rest;
        }

        /// <summary>
        /// Checks the range arguments with dzwip.iqerw, then passes the bytes on as non-final
        /// input. A tail shorter than 16 bytes therefore waits for more data or for finalization.
        /// </summary>
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            dzwip.iqerw(array, "array", ibStart, "ibStart", cbSize, "cbSize");
            zwhdt(array, ibStart, cbSize, false);
        }

        protected override byte[] HashFinal()
        {
            return GetHash();
        }

        /// <summary>
        /// Writes the tag, computing it on the first call for the current key.
        /// </summary>
        protected override void rhxib(holxl<byte> output)
        {
            encryptFinal(output);
        }


        #region IDispose

        /// <summary>
        /// Clears the buffer before passing it to gqnpy&lt;byte&gt;.pmzir.lhdrt, the same object
        /// whose dxiti call allocated it in setKey, so message bytes are not left in it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && buffer != null)
            {
                checkFinalBlockEncrypted();
                gqnpy<byte>.pmzir.lhdrt(buffer, false);
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Misc
        private void checkFinalBlockEncrypted()
        {
            Array.Clear(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Key words 0 and 1 become the multiplier after masking with fwklq and jsbtq; words 2 and
        /// 3 are kept as r0 and r1 for the final addition. Clearing decryptionNotEncryption and the
        /// accumulator starts a new message, so a key set after finalization yields a fresh tag
        /// rather than the cached one.
        /// </summary>
        private void setKey(holxl<byte> key)
        {
            var keyLen = key.kgqrq;
            if (keyLen != 32)
                throw new ArgumentException(atmno, "key");

            // we close the session in case it was already in progress
            decryptionNotEncryption = false;
            KeyWords words = new KeyWords(key);

            k0 = words[0] & fwklq;
            k1 = words[1] & jsbtq;

            r0 = words[2];
            r1 = words[3];

            a0 = 0;
            a1 = 0;
            a2 = 0;
            bufferLength = 0;

            // The buffer is allocated only once and reused for later keys, which just clear it.
            if (buffer == null)
                buffer = gqnpy<byte>.pmzir.dxiti(InputBlockSize);

            checkFinalBlockEncrypted();
        }

        #endregion

        #region Additional encryption code

        /// <summary>
        /// Reads the data as 64-bit words taken in pairs, each pair being one 16-byte block, so the
        /// length is expected to be a multiple of 16. The handle's hyzne call in the finally block
        /// runs even if absorption throws.
        /// </summary>
        private void encryptBlock(holxl<byte> blocks, bool finalPartialBlockIsIncluded)
        {
            var aMemoryHandle = ntyls.nbita(blocks.gaobb, blocks.lcqmj, blocks.enwcm, true);
            try
            {
                var poly1305Words = aMemoryHandle.jmswt;
                var numWords = blocks.kgqrq / sizeof(UInt64);

                int aIndex = 0;
                if (!aMemoryHandle.ouegg) // in case the array is null, pointer took already into account the start
                    aIndex = blocks.lcqmj / sizeof(ulong);

                while (numWords > 0)
                {
                    UInt64 m0 = poly1305Words[aIndex++];
                    UInt64 m1 = poly1305Words[aIndex++];
                    encryptCounter(m0, m1, finalPartialBlockIsIncluded);
                    numWords -= 2;
                }
            }
            finally
            {
                aMemoryHandle.hyzne();
            }
        }

        /// <summary>
        /// Adds the block to the accumulator, also adding 2^128 when finalPartialBlockIsIncluded is
        /// true. It then multiplies by the key value k1:k0 and partly reduces modulo 2^130 - 5. The
        /// result is left in a0, a1 and a2, with a2 holding the bits from 2^128 up.
        /// </summary>
        private void encryptCounter(UInt64 mi0, UInt64 mi1, bool finalPartialBlockIsIncluded)
        {
            UInt64 h0 = a0;
            UInt64 h1 = a1;
            UInt64 h2 = a2;

            // accumulator += message block
            AddResult s0;
            addWithCarry(h0, mi0, 0, out s0);
            h0 = s0.Sum;
            AddResult s1;
            addWithCarry(h1, mi1, s0.Carry, out s1);
            h1 = s1.Sum;
            if (finalPartialBlockIsIncluded)
                h2 += s1.Carry + 1;
            else
                h2 += s1.Carry;

            // accumulator * k
            Word128 d00;
            multiply64(h0, k0, out d00);
            Word128 d10;
            multiply64(h1, k0, out d10);
            Word128 d20;
            multiply64(h2, k0, out d20);
            Word128 d01;
            multiply64(h0, k1, out d01);
            Word128 d11;
            multiply64(h1, k1, out d11);
            Word128 d21;
            multiply64(h2, k1, out d21);

            // Cross terms of equal weight are summed first: h1·k0 and h0·k1 both sit at 2^64, and
            // h2·k0 and h1·k1 both sit at 2^128.
            Word128 mid1;
            add128(ref d10, ref d01, out mid1);
            Word128 mid2;
            add128(ref d20, ref d11, out mid2);

            // w0 to w3 are the product's 64-bit limbs from lowest to highest, with each carry
            // passed on to the next addition.
            UInt64 w0 = d00.Low;
            AddResult w1;
            addWithCarry(mid1.Low, d00.High, 0, out w1);
            AddResult w2;
            addWithCarry(mid2.Low, mid1.High, w1.Carry, out w2);
            AddResult w3;
            addWithCarry(d21.Low, mid2.High, w2.Carry, out w3);

            // reduce modulo 2^130 - 5
            UInt64 top = w2.Sum & LowBitsMask;
            // Bits at 2^130 and above are folded back using 2^130 ≡ 5. c holds those bits times 4,
            // since it is w2 with its two low bits cleared plus w3. Adding c adds them four times,
            // and adding c shifted right by 2 adds them once more, five times in total.
            Word128 c;
            c.Low = w2.Sum & ClearLowBitsMask;
            c.High = w3.Sum;

            AddResult lo;
            addWithCarry(w0, c.Low, 0, out lo);
            AddResult hi;
            addWithCarry(w1.Sum, c.High, lo.Carry, out hi);
            top += hi.Carry;

            shiftRight2(ref c);
            addWithCarry(lo.Sum, c.Low, 0, out lo);
            addWithCarry(hi.Sum, c.High, lo.Carry, out hi);
            top += hi.Carry;

            a0 = lo.Sum;
            a1 = hi.Sum;
            a2 = top;
        }

        /// <summary>
        /// Does its work only once per key. A buffered tail gets a 1 byte after its last data byte
        /// and is absorbed without the 2^128 term; the rest of the buffer is zero from its last
        /// clearing. The tag is cached in tag and copied out on every call.
        /// </summary>
        private void encryptFinal(holxl<byte> output)
        {
            if (!decryptionNotEncryption)
            {
                if (bufferLength > 0)
                {
                    buffer[bufferLength] = 1;
                    encryptBlock((holxl<byte>)buffer, false);
                }

                // Subtracts the three-limb constant with top limb 3 from the accumulator. A final
                // borrow means the accumulator was the smaller value.
                SubResult s0 = subtractWithBorrow(a0, bgmrb, 0);
                SubResult s1 = subtractWithBorrow(a1, fgwfo, s0.Borrow);
                SubResult s2 = subtractWithBorrow(a2, 3, s1.Borrow);
                // s2.Borrow - 1 is 0 when a borrow occurred, which keeps a0 and a1; otherwise it
                // is all ones, which selects the differences. The choice is made by masking
                // instead of branching, and a2 is no longer needed because only 128 bits enter the
                // tag.
                a0 = (~(s2.Borrow - 1) & a0) | ((s2.Borrow - 1) & s0.Difference);
                a1 = (~(s2.Borrow - 1) & a1) | ((s2.Borrow - 1) & s1.Difference);

                // Adding r1:r0 keeps only 128 bits: the carry out of t1 is dropped, so the tag is
                // taken modulo 2^128.
                AddResult t0;
                addWithCarry(a0, r0, 0, out t0);
                AddResult t1;
                addWithCarry(a1, r1, t0.Carry, out t1);
                tag = new TagValue(t0.Sum, t1.Sum);
                decryptionNotEncryption = true;
            }

            tag.CopyTo(output);
        }

        /// <summary>
        /// The carry is the top bit of (x AND y) OR ((x OR y) AND NOT sum). For example, x = 2^64 -
        /// 1 and y = 1 give sum 0 and carry 1, while x = y = 1 give sum 2 and carry 0.
        /// </summary>
        static void addWithCarry(UInt64 x, UInt64 y, UInt64 carryIn, out AddResult result)
        {
            UInt64 sum = x + y + carryIn;
            result.Sum = sum;
            result.Carry = (x & y | (x | y) & ~sum) >> 63;
        }

        /// <summary>
        /// The borrow is 1 exactly when h is less than mod + borrowIn, read from the top bit as in
        /// addWithCarry. For example, h = 0 and mod = 1 give difference 2^64 - 1 and borrow 1.
        /// </summary>
        static SubResult subtractWithBorrow(UInt64 h, UInt64 mod, UInt64 borrowIn)
        {
            SubResult result = new SubResult();

            UInt64 sub = h - mod - borrowIn;

            result.Difference = sub;
            result.Borrow = (~h & mod | (~h ^ mod) & sub) >> 63;

            return result;
        }

        /// <summary>
        /// Adds two 128-bit values; any carry out of the high word is discarded.
        /// </summary>
        static void add128(ref Word128 x, ref Word128 y, out Word128 result)
        {
            AddResult lo64;
            addWithCarry(x.Low, y.Low, 0, out lo64);
            AddResult hi64;
            addWithCarry(x.High, y.High, lo64.Carry, out hi64);

            result.Low = lo64.Sum;
            result.High = hi64.Sum;
        }

        /// <summary>
        /// Splits each factor into 32-bit halves and combines the four partial products, with carry
        /// collecting the overflow from the middle 32 bits. For example, f = g = 2^64 - 1 gives Low
        /// 1 and High 2^64 - 2, which is 2^128 - 2^65 + 1.
        /// </summary>
        static void multiply64(UInt64 f, UInt64 g, out Word128 result)
        {
            UInt64 fLoLo = f & 0xffffffff;
            UInt64 fLoHi = f >> 32;

            UInt64 gLoLo = g & 0xffffffff;
            UInt64 gLoHi = g >> 32;

            UInt64 fg = fLoLo * gLoLo;
            UInt64 fLoGHi = fLoLo * gLoHi;
            UInt64 fHiGLo = fLoHi * gLoLo;
            UInt64 fghigh = fLoHi * gLoHi;

            UInt64 carry = (((fg >> 32) + (fLoGHi & 0xffffffff) + (fHiGLo & 0xffffffff)) >> 32) & 0xffffffff;
            UInt64 lo = fg + (fLoGHi << 32) + (fHiGLo << 32);
            UInt64 hi = fghigh + (fLoGHi >> 32) + (fHiGLo >> 32) + carry;

            result.Low = lo;
            result.High = hi;
        }

        /// <summary>
        /// Shifts right by 2 across both words, moving the high word's two low bits into the top of
        /// the low word.
        /// </summary>
        void shiftRight2(ref Word128 value)
        {
            UInt64 low = value.Low >> 2 | (value.High & 3) << 62;

            value.High = value.High >> 2;
            value.Low = low;
        }

        /// <summary>
        /// Low and High overlap the 16 bytes B0 to B15, so on a little-endian host B0 is the least
        /// significant byte of Low.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 16)]
        private struct TagValue
        {
            [FieldOffset(0)]
            public UInt64 Low;
            [FieldOffset(8)]
            public UInt64 High;

            // this is for mapping/overlapping the higher/low words
            [FieldOffset(0)]
            public Byte B0;
            [FieldOffset(1)]
            public Byte B1;
            [FieldOffset(2)]
            public Byte B2;
            [FieldOffset(3)]
            public Byte B3;
            [FieldOffset(4)]
            public Byte B4;
            [FieldOffset(5)]
            public Byte B5;
            [FieldOffset(6)]
            public Byte B6;
            [FieldOffset(7)]
            public Byte B7;
            [FieldOffset(8)]
            public Byte B8;
            [FieldOffset(9)]
            public Byte B9;
            [FieldOffset(10)]
            public Byte B10;
            [FieldOffset(11)]
            public Byte B11;
            [FieldOffset(12)]
            public Byte B12;
            [FieldOffset(13)]
            public Byte B13;
            [FieldOffset(14)]
            public Byte B14;
            [FieldOffset(15)]
            public Byte B15;

            public TagValue(UInt64 low8Bytes, UInt64 high8Bytes)
                : this()
            {
                Low = low8Bytes;
                High = high8Bytes;
            }

            [System.Security.SecuritySafeCritical]
            public void CopyTo(holxl<byte> output)
            {
                // Writes each 64-bit word in little-endian byte order on little-endian hosts; other
                // hosts copy the struct memory as it is.
                if (BitConverter.IsLittleEndian)
                {
                    output[0] = B0;
                    output[1] = B1;
                    output[2] = B2;
                    output[3] = B3;
                    output[4] = B4;
                    output[5] = B5;
                    output[6] = B6;
                    output[7] = B7;
                    output[8] = B8;
                    output[9] = B9;
                    output[10] = B10;
                    output[11] = B11;
                    output[12] = B12;
                    output[13] = B13;
                    output[14] = B14;
                    output[15] = B15;
                }
                else
                {
                    ymvnc aMemoryHandle = (ymvnc)output;
                    try
                    {
                        Marshal.StructureToPtr(this, aMemoryHandle.nmybs(), false);
                    }
                    finally
                    {
                        aMemoryHandle.pqezg();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the key as little-endian 64-bit words whatever the host order: word i comes from
        /// bytes offset + 8i to offset + 8i + 7, lowest byte first. The bytes 01 00 00 00 00 00 00
        /// 00 give 1.
        /// </summary>
        private struct KeyWords
        {
            private holxl<byte> source;
            private int scaledLength;
            private int offset;

            public KeyWords(holxl<byte> srcData)
                : this()
            {
                source = srcData;
                scaledLength = srcData.kgqrq << 8;
                offset = srcData.lcqmj;
            }

            public UInt64 this[int index]
            {
                get
                {
                    var data = source.gaobb;
                    long addr = offset + index * 8;
                    UInt64 c = ((UInt32)data[addr++] | ((UInt32)data[addr++] << 8) | ((UInt32)data[addr++] << 16) | ((UInt32)data[addr++] << 24));
                    UInt64 d = ((UInt32)data[addr++] | ((UInt32)data[addr++] << 8) | ((UInt32)data[addr++] << 16) | ((UInt32)data[addr] << 24));
                    return (d << WordShift) | c;
                }
            }

            /// <summary>
            /// The key's byte count times 256; a 32-byte key gives 8192.
            /// </summary>
            public int ScaledLength
            {
                get { return scaledLength; }
            }
        }

        private struct SubResult
        {
            public UInt64 Difference;
            public UInt64 Borrow;
        }

        private struct AddResult
        {
            public UInt64 Sum;
            public UInt64 Carry;
        }

        private struct Word128
        {
            public UInt64 Low;
            public UInt64 High;
        }
        #endregion

        #region Attribute declarations

        private const int WordShift = 32;

        /// <summary>
        /// LowBitsMask keeps the bits at 2^128 and 2^129 of a 64-bit limb, and ClearLowBitsMask is
        /// its complement.
        /// </summary>
        private const ulong LowBitsMask = 3;
        private const ulong ClearLowBitsMask = 18446744073709551612UL;

        public const int ModulusHighWord = 3;

        /// <summary>
        /// k0 and k1 form the clamped multiplier, and r0 and r1 are added to the reduced
        /// accumulator when the tag is finalized.
        /// </summary>
        private ulong k0;
        private ulong k1;
        private ulong r0;
        private ulong r1;

        // mod 2^130 - 5 accumulator
        private ulong a0;
        private ulong a1;
        private ulong a2;

        /// <summary>
        /// buffer holds a partial block between calls, bufferLength counts its bytes, and tag
        /// caches the result once decryptionNotEncryption is set.
        /// </summary>
        private byte[] buffer;
        private int bufferLength;
        private bool decryptionNotEncryption;
        private TagValue tag;

        #endregion
    }
}
