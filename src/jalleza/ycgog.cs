/*
 * Hashes data with the 32-bit-word SHA-2 compression and gives a 224- or 256-bit digest, chosen
 * once in the constructor. Each zsvvp call reads one 64-byte block, expands it into the 64-word
 * schedule and runs 64 rounds over copies of h0 to h7. It then adds the results back into those
 * chaining words. shzgo serializes the words as the result, and Reset, which the constructor
 * calls, restores the starting words for a new message.
 */
using System;
namespace jalleza
{
    internal class ycgog : prhao
    {
        /// <summary>
        /// Chaining words kept between blocks; all eight are updated by every block, even though
        /// the shorter form outputs only seven.
        /// </summary>
        private uint h0;
        private uint h1;
        private uint h2;
        private uint h3;
        private uint h4;
        private uint h5;
        private uint h6;
        private uint h7;
        /// <summary>
        /// Per-block scratch of 64 expanded words; zsvvp rewrites every entry before reading it.
        /// </summary>
        private uint[] schedule;
        private bool isFullSize;
        private int hashSize;

        public override int HashSize
        {
            get
            {
                return hashSize;
            }
        }

        protected override int tirov
        {
            get
            {
                // Matches the 64 bytes zsvvp reads per call: 16 words of 4 bytes.
                return 64;
            }
        }

        protected override int nrqlu
        {
            get
            {
                return 8;
            }
        }

        protected override byte[] shzgo()
        {
            // HashSize / 8 is 28 bytes for 224 bits and 32 for 256, room for exactly seven or
            // eight 4-byte words.
            byte[] array = new byte[HashSize / 8];
            lrmij(array, 0, h0);
            lrmij(array, 4, h1);
            lrmij(array, 8, h2);
            lrmij(array, 12, h3);
            lrmij(array, 16, h4);
            lrmij(array, 20, h5);
            lrmij(array, 24, h6);
            // Only output is cut for the shorter form; h7 still takes part in every block.
            if (isFullSize)
            {
                lrmij(array, 28, h7);
            }
            return array;
        }

        public ycgog(bool fullSize)
        {
            isFullSize = fullSize;
            // fullSize true gives 256, false gives 224.
            hashSize = ((!fullSize) ? 224 : 256);
            schedule = new uint[64];
            Reset();
        }

        private uint ReadUInt32BigEndian(byte[] buffer, ref int offset)
        {
            // Each byte is promoted to int before shifting, so a first byte of 0x80 or more makes
            // a negative int; the cast to uint keeps the same bit pattern. For bytes 00 00 01 02
            // the result is 258, and offset ends 4 further on.
            return (uint)((buffer[offset++] << 24) | (buffer[offset++] << 16) | (buffer[offset++] << 8) | buffer[offset++]);
        }

        public override void Reset()
        {
            base.Reset();
            // Zeroing the schedule clears words derived from earlier input; zsvvp does not depend
            // on it.
            Array.Clear(schedule, 0, schedule.Length);
            // Each size has its own starting words, so the two forms give unrelated digests for
            // the same input.
            if (isFullSize)
            {
                h0 = 1779033703u;
                h1 = 3144134277u;
                h2 = 1013904242u;
                h3 = 2773480762u;
                h4 = 1359893119u;
                h5 = 2600822924u;
                h6 = 528734635u;
                h7 = 1541459225u;
            }
            else
            {
                h0 = 3238371032u;
                h1 = 914150663u;
                h2 = 812702999u;
                h3 = 4144912697u;
                h4 = 4290775857u;
                h5 = 1750603025u;
                h6 = 1694076839u;
                h7 = 3204075428u;
            }
        }

        /// <summary>
        /// One constant is added per round, indexed 0 to 63.
        /// </summary>
        private static uint[] RoundConstants = new uint[64]
        {
            1116352408u, 1899447441u, 3049323471u, 3921009573u, 961987163u, 1508970993u, 2453635748u, 2870763221u, 3624381080u, 310598401u,
            607225278u, 1426881987u, 1925078388u, 2162078206u, 2614888103u, 3248222580u, 3835390401u, 4022224774u, 264347078u, 604807628u,
            770255983u, 1249150122u, 1555081692u, 1996064986u, 2554220882u, 2821834349u, 2952996808u, 3210313671u, 3336571891u, 3584528711u,
            113926993u, 338241895u, 666307205u, 773529912u, 1294757372u, 1396182291u, 1695183700u, 1986661051u, 2177026350u, 2456956037u,
            2730485921u, 2820302411u, 3259730800u, 3345764771u, 3516065817u, 3600352804u, 4094571909u, 275423344u, 430227734u, 506948616u,
            659060556u, 883997877u, 958139571u, 1322822218u, 1537002063u, 1747873779u, 1955562222u, 2024104815u, 2227730452u, 2361852424u,
            2428436474u, 2756734187u, 3204031479u, 3329325298u
        };

        /// <summary>
        /// Needs 64 readable bytes from offset, or the reads throw IndexOutOfRangeException.
        /// </summary>
        protected override void zsvvp(byte[] buffer, int offset)
        {
            for (int i = 0; i < 16; i++)
            {
                schedule[i] = ReadUInt32BigEndian(buffer, ref offset);
            }
            for (int i = 16; i < 64; i++)
            {
                uint prev2 = schedule[i - 2];
                uint prev15 = schedule[i - 15];
                // Each new word combines the words 2, 7, 15 and 16 places back: rotations by 17
                // and 19 plus a shift by 10 on the 2-back word, and rotations by 7 and 18 plus a
                // shift by 3 on the 15-back word. Sums wrap modulo 2^32.
                schedule[i] = ((((prev2 >> 17) | (prev2 << 15)) ^ ((prev2 >> 19) | (prev2 << 13)) ^ (prev2 >> 10)) + schedule[i - 7] + (((prev15 >> 7) | (prev15 << 25)) ^ ((prev15 >> 18) | (prev15 << 14)) ^ (prev15 >> 3)) + schedule[i - 16]);
            }
            uint workA = h0, workB = h1, workC = h2, workD = h3, workE = h4, workF = h5, workG = h6, workH = h7;
            // Eight rounds per pass, because of the seven inner i++ plus the header's, so 64
            // rounds take eight passes. Renaming the two new values each round avoids shuffling
            // all eight variables, and the eighth round writes back into workA to workH.
            for (int i = 0; i < 64; i++)
            {
                // temp takes the h-role word, the e-role rotations by 6, 11 and 25, the choice
                // e&(f^g)^g, the round constant and the schedule word.
                uint temp = workH + (((workE >> 6) | (workE << 26)) ^ ((workE >> 11) | (workE << 21)) ^ ((workE >> 25) | (workE << 7))) + (workE & (workF ^ workG) ^ workG) + RoundConstants[i] + schedule[i];
                // The new a-role word adds the a-role rotations by 2, 13 and 22 and the majority
                // of a, b and c to temp; the new e-role word is the d-role word plus temp.
                uint newA1 = temp + (((workA >> 2) | (workA << 30)) ^ ((workA >> 13) | (workA << 19)) ^ ((workA >> 22) | (workA << 10))) + (workA & (workB | workC) | workB & workC);
                uint newE1 = workD + temp;
                i++;
                temp = workG + (((newE1 >> 6) | (newE1 << 26)) ^ ((newE1 >> 11) | (newE1 << 21)) ^ ((newE1 >> 25) | (newE1 << 7))) + (newE1 & (workE ^ workF) ^ workF) + RoundConstants[i] + schedule[i];
                uint newA2 = temp + (((newA1 >> 2) | (newA1 << 30)) ^ ((newA1 >> 13) | (newA1 << 19)) ^ ((newA1 >> 22) | (newA1 << 10))) + (newA1 & (workA | workB) | workA & workB);
                uint newE2 = workC + temp;
                i++;
                temp = workF + (((newE2 >> 6) | (newE2 << 26)) ^ ((newE2 >> 11) | (newE2 << 21)) ^ ((newE2 >> 25) | (newE2 << 7))) + (newE2 & (newE1 ^ workE) ^ workE) + RoundConstants[i] + schedule[i];
                uint newA3 = temp + (((newA2 >> 2) | (newA2 << 30)) ^ ((newA2 >> 13) | (newA2 << 19)) ^ ((newA2 >> 22) | (newA2 << 10))) + (newA2 & (newA1 | workA) | newA1 & workA);
                uint newE3 = workB + temp;
                i++;
                temp = workE + (((newE3 >> 6) | (newE3 << 26)) ^ ((newE3 >> 11) | (newE3 << 21)) ^ ((newE3 >> 25) | (newE3 << 7))) + (newE3 & (newE2 ^ newE1) ^ newE1) + RoundConstants[i] + schedule[i];
                uint newA4 = temp + (((newA3 >> 2) | (newA3 << 30)) ^ ((newA3 >> 13) | (newA3 << 19)) ^ ((newA3 >> 22) | (newA3 << 10))) + (newA3 & (newA2 | newA1) | newA2 & newA1);
                uint newE4 = workA + temp;
                i++;
                temp = newE1 + (((newE4 >> 6) | (newE4 << 26)) ^ ((newE4 >> 11) | (newE4 << 21)) ^ ((newE4 >> 25) | (newE4 << 7))) + (newE4 & (newE3 ^ newE2) ^ newE2) + RoundConstants[i] + schedule[i];
                // Later rounds overwrite work variables whose earlier values are no longer read,
                // leaving them in place for the next pass.
                workD = temp + (((newA4 >> 2) | (newA4 << 30)) ^ ((newA4 >> 13) | (newA4 << 19)) ^ ((newA4 >> 22) | (newA4 << 10))) + (newA4 & (newA3 | newA2) | newA3 & newA2);
                workH = newA1 + temp;
                i++;
                temp = newE2 + (((workH >> 6) | (workH << 26)) ^ ((workH >> 11) | (workH << 21)) ^ ((workH >> 25) | (workH << 7))) + (workH & (newE4 ^ newE3) ^ newE3) + RoundConstants[i] + schedule[i];
                workC = temp + (((workD >> 2) | (workD << 30)) ^ ((workD >> 13) | (workD << 19)) ^ ((workD >> 22) | (workD << 10))) + (workD & (newA4 | newA3) | newA4 & newA3);
                workG = newA2 + temp;
                i++;
                temp = newE3 + (((workG >> 6) | (workG << 26)) ^ ((workG >> 11) | (workG << 21)) ^ ((workG >> 25) | (workG << 7))) + (workG & (workH ^ newE4) ^ newE4) + RoundConstants[i] + schedule[i];
                workB = temp + (((workC >> 2) | (workC << 30)) ^ ((workC >> 13) | (workC << 19)) ^ ((workC >> 22) | (workC << 10))) + (workC & (workD | newA4) | workD & newA4);
                workF = newA3 + temp;
                i++;
                temp = newE4 + (((workF >> 6) | (workF << 26)) ^ ((workF >> 11) | (workF << 21)) ^ ((workF >> 25) | (workF << 7))) + (workF & (workG ^ workH) ^ workH) + RoundConstants[i] + schedule[i];
                workA = temp + (((workB >> 2) | (workB << 30)) ^ ((workB >> 13) | (workB << 19)) ^ ((workB >> 22) | (workB << 10))) + (workB & (workC | workD) | workC & workD);
                workE = newA4 + temp;
            }
            // The wrapping addition to the old chaining words makes the new state for the next
            // block or for shzgo.
            h0 += workA;
            h1 += workB;
            h2 += workC;
            h3 += workD;
            h4 += workE;
            h5 += workF;
            h6 += workG;
            h7 += workH;
        }
    }
}
