/*
 * Hashes data with the 64-bit-word SHA-2 compression and gives a 384- or 512-bit digest, chosen
 * once in the constructor. Each zsvvp call reads one 128-byte block and expands it into the
 * 80-word schedule. It then runs 80 rounds over copies of h0 to h7 and adds the results back, so
 * the eight chaining words carry state from block to block. shzgo turns those words into the
 * output bytes. Reset, which the constructor already calls, restores the starting words so the
 * same instance can hash new input.
 */
using System;
namespace jalleza
{
    internal class qnzcf : prhao
    {
        /// <summary>
        /// Chaining words carried between blocks; all eight take part in every compression, even
        /// when shzgo outputs only six of them.
        /// </summary>
        private ulong h0;
        private ulong h1;
        private ulong h2;
        private ulong h3;
        private ulong h4;
        private ulong h5;
        private ulong h6;
        private ulong h7;
        /// <summary>
        /// Scratch space for the 80 expanded message words, reused by each zsvvp call and fully
        /// rewritten there before any entry is read.
        /// </summary>
        private ulong[] schedule;
        /// <summary>
        /// Set once by the constructor; it picks both the starting words loaded in Reset and how
        /// many words shzgo emits.
        /// </summary>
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
                // Matches the 128 bytes zsvvp consumes per call: 16 words of 8 bytes each.
                return 128;
            }
        }

        protected override int nrqlu
        {
            get
            {
                return 16;
            }
        }

        protected override byte[] shzgo()
        {
            // HashSize / 8 gives 48 bytes for the 384-bit form and 64 for the 512-bit form, so
            // exactly six or eight 8-byte words fit.
            byte[] array = new byte[HashSize / 8];
            mxclz(array, 0, h0);
            mxclz(array, 8, h1);
            mxclz(array, 16, h2);
            mxclz(array, 24, h3);
            mxclz(array, 32, h4);
            mxclz(array, 40, h5);
            // The shorter form drops h6 and h7 from the output only; every block still updated
            // them and fed them into the next block.
            if (isFullSize)
            {
                mxclz(array, 48, h6);
                mxclz(array, 56, h7);
            }
            return array;
        }

        public qnzcf(bool fullSize)
        {
            isFullSize = fullSize;
            // fullSize true gives 512, false gives 384.
            hashSize = ((!fullSize) ? 384 : 512);
            schedule = new ulong[80];
            // Loads the starting chaining words; without this call h0 to h7 would begin as zero.
            Reset();
        }

        private ulong ReadUInt64BigEndian(byte[] buffer, ref int offset)
        {
            // Assembles eight bytes with the first byte in the top bits and advances offset by 8
            // through the ref, so bytes 00 00 00 00 00 00 01 02 give 258. C# evaluates operands
            // left to right, which is what makes each offset++ read the next byte in turn.
            return (ulong)buffer[offset++] << 56 | (ulong)buffer[offset++] << 48 | (ulong)buffer[offset++] << 40 | (ulong)buffer[offset++] << 32 | (ulong)buffer[offset++] << 24 | (ulong)buffer[offset++] << 16 | (ulong)buffer[offset++] << 8 | buffer[offset++];
        }

        public override void Reset()
        {
            // The base state is reset first, then the schedule is zeroed so no words derived from
            // earlier input stay in the array.
            base.Reset();
            Array.Clear(schedule, 0, schedule.Length);
            // The two branches load different starting words, so the 384- and 512-bit forms yield
            // unrelated digests even for equal input, not one a prefix of the other.
            if (isFullSize)
            {
                h0 = 7640891576956012808uL;
                h1 = 13503953896175478587uL;
                h2 = 4354685564936845355uL;
                h3 = 11912009170470909681uL;
                h4 = 5840696475078001361uL;
                h5 = 11170449401992604703uL;
                h6 = 2270897969802886507uL;
                h7 = 6620516959819538809uL;
            }
            else
            {
                h0 = 14680500436340154072uL;
                h1 = 7105036623409894663uL;
                h2 = 10473403895298186519uL;
                h3 = 1526699215303891257uL;
                h4 = 7436329637833083697uL;
                h5 = 10282925794625328401uL;
                h6 = 15784041429090275239uL;
                h7 = 5167115440072839076uL;
            }
        }

        /// <summary>
        /// Added once per round in zsvvp, indexed by the round number 0 to 79.
        /// </summary>
        private static ulong[] RoundConstants = new ulong[80]
        {
            4794697086780616226uL, 8158064640168781261uL, 13096744586834688815uL, 16840607885511220156uL, 4131703408338449720uL, 6480981068601479193uL, 10538285296894168987uL, 12329834152419229976uL, 15566598209576043074uL, 1334009975649890238uL,
            2608012711638119052uL, 6128411473006802146uL, 8268148722764581231uL, 9286055187155687089uL, 11230858885718282805uL, 13951009754708518548uL, 16472876342353939154uL, 17275323862435702243uL, 1135362057144423861uL, 2597628984639134821uL,
            3308224258029322869uL, 5365058923640841347uL, 6679025012923562964uL, 8573033837759648693uL, 10970295158949994411uL, 12119686244451234320uL, 12683024718118986047uL, 13788192230050041572uL, 14330467153632333762uL, 15395433587784984357uL,
            489312712824947311uL, 1452737877330783856uL, 2861767655752347644uL, 3322285676063803686uL, 5560940570517711597uL, 5996557281743188959uL, 7280758554555802590uL, 8532644243296465576uL, 9350256976987008742uL, 10552545826968843579uL,
            11727347734174303076uL, 12113106623233404929uL, 14000437183269869457uL, 14369950271660146224uL, 15101387698204529176uL, 15463397548674623760uL, 17586052441742319658uL, 1182934255886127544uL, 1847814050463011016uL, 2177327727835720531uL,
            2830643537854262169uL, 3796741975233480872uL, 4115178125766777443uL, 5681478168544905931uL, 6601373596472566643uL, 7507060721942968483uL, 8399075790359081724uL, 8693463985226723168uL, 9568029438360202098uL, 10144078919501101548uL,
            10430055236837252648uL, 11840083180663258601uL, 13761210420658862357uL, 14299343276471374635uL, 14566680578165727644uL, 15097957966210449927uL, 16922976911328602910uL, 17689382322260857208uL, 500013540394364858uL, 748580250866718886uL,
            1242879168328830382uL, 1977374033974150939uL, 2944078676154940804uL, 3659926193048069267uL, 4368137639120453308uL, 4836135668995329356uL, 5532061633213252278uL, 6448918945643986474uL, 6902733635092675308uL, 7801388544844847127uL
        };

        /// <summary>
        /// Needs at least 128 bytes from offset; a shorter buffer makes the reads throw
        /// IndexOutOfRangeException partway through.
        /// </summary>
        protected override void zsvvp(byte[] buffer, int offset)
        {
            for (int i = 0; i < 16; i++)
            {
                // Each read advances the local offset by 8, so the 16 words cover the block in
                // order.
                schedule[i] = ReadUInt64BigEndian(buffer, ref offset);
            }
            for (int i = 16; i < 80; i++)
            {
                ulong prev2 = schedule[i - 2];
                ulong prev15 = schedule[i - 15];
                // Each new word mixes the words 2, 7, 15 and 16 places back, using two rotations
                // and one shift of each of the 2-back and 15-back words. All additions wrap modulo
                // 2^64 in the default unchecked context.
                schedule[i] = ((((prev2 >> 19) | (prev2 << 45)) ^ ((prev2 >> 61) | (prev2 << 3)) ^ (prev2 >> 6)) + schedule[i - 7] + (((prev15 >> 1) | (prev15 << 63)) ^ ((prev15 >> 8) | (prev15 << 56)) ^ (prev15 >> 7)) + schedule[i - 16]);
            }
            // The rounds work on copies, so the chaining words change only through the final
            // additions.
            ulong workA = h0, workB = h1, workC = h2, workD = h3, workE = h4, workF = h5, workG = h6, workH = h7;
            // The body runs eight rounds, since i advances seven times inside and once in the
            // header, so 80 rounds take ten passes. Instead of shifting eight variables each
            // round, every round's two new values get fresh names. After the eighth round the
            // results land back in workA to workH in their usual roles.
            for (int i = 0; i < 80; i++)
            {
                // temp sums the h-role word, a three-rotation mix of the e-role word, the choice
                // e&(f^g)^g (bits of f where e is 1, of g where e is 0), the round constant and
                // the schedule word.
                ulong temp = workH + (((workE >> 14) | (workE << 50)) ^ ((workE >> 18) | (workE << 46)) ^ ((workE >> 41) | (workE << 23))) + (workE & (workF ^ workG) ^ workG) + RoundConstants[i] + schedule[i];
                // The new a-role word is temp plus a rotation mix of the a-role word and the
                // majority a&(b|c)|b&c, which is 1 wherever at least two inputs are 1. The new
                // e-role word is the d-role word plus temp.
                ulong newA1 = temp + (((workA >> 28) | (workA << 36)) ^ ((workA >> 34) | (workA << 30)) ^ ((workA >> 39) | (workA << 25))) + (workA & (workB | workC) | workB & workC);
                ulong newE1 = workD + temp;
                i++;
                temp = workG + (((newE1 >> 14) | (newE1 << 50)) ^ ((newE1 >> 18) | (newE1 << 46)) ^ ((newE1 >> 41) | (newE1 << 23))) + (newE1 & (workE ^ workF) ^ workF) + RoundConstants[i] + schedule[i];
                ulong newA2 = temp + (((newA1 >> 28) | (newA1 << 36)) ^ ((newA1 >> 34) | (newA1 << 30)) ^ ((newA1 >> 39) | (newA1 << 25))) + (newA1 & (workA | workB) | workA & workB);
                ulong newE2 = workC + temp;
                i++;
                temp = workF + (((newE2 >> 14) | (newE2 << 50)) ^ ((newE2 >> 18) | (newE2 << 46)) ^ ((newE2 >> 41) | (newE2 << 23))) + (newE2 & (newE1 ^ workE) ^ workE) + RoundConstants[i] + schedule[i];
                ulong newA3 = temp + (((newA2 >> 28) | (newA2 << 36)) ^ ((newA2 >> 34) | (newA2 << 30)) ^ ((newA2 >> 39) | (newA2 << 25))) + (newA2 & (newA1 | workA) | newA1 & workA);
                ulong newE3 = workB + temp;
                i++;
                temp = workE + (((newE3 >> 14) | (newE3 << 50)) ^ ((newE3 >> 18) | (newE3 << 46)) ^ ((newE3 >> 41) | (newE3 << 23))) + (newE3 & (newE2 ^ newE1) ^ newE1) + RoundConstants[i] + schedule[i];
                ulong newA4 = temp + (((newA3 >> 28) | (newA3 << 36)) ^ ((newA3 >> 34) | (newA3 << 30)) ^ ((newA3 >> 39) | (newA3 << 25))) + (newA3 & (newA2 | newA1) | newA2 & newA1);
                ulong newE4 = workA + temp;
                i++;
                temp = newE1 + (((newE4 >> 14) | (newE4 << 50)) ^ ((newE4 >> 18) | (newE4 << 46)) ^ ((newE4 >> 41) | (newE4 << 23))) + (newE4 & (newE3 ^ newE2) ^ newE2) + RoundConstants[i] + schedule[i];
                // From the fifth round on, results go straight into work variables whose old
                // values are no longer needed, leaving them ready for the next pass.
                workD = temp + (((newA4 >> 28) | (newA4 << 36)) ^ ((newA4 >> 34) | (newA4 << 30)) ^ ((newA4 >> 39) | (newA4 << 25))) + (newA4 & (newA3 | newA2) | newA3 & newA2);
                workH = newA1 + temp;
                i++;
                temp = newE2 + (((workH >> 14) | (workH << 50)) ^ ((workH >> 18) | (workH << 46)) ^ ((workH >> 41) | (workH << 23))) + (workH & (newE4 ^ newE3) ^ newE3) + RoundConstants[i] + schedule[i];
                workC = temp + (((workD >> 28) | (workD << 36)) ^ ((workD >> 34) | (workD << 30)) ^ ((workD >> 39) | (workD << 25))) + (workD & (newA4 | newA3) | newA4 & newA3);
                workG = newA2 + temp;
                i++;
                temp = newE3 + (((workG >> 14) | (workG << 50)) ^ ((workG >> 18) | (workG << 46)) ^ ((workG >> 41) | (workG << 23))) + (workG & (workH ^ newE4) ^ newE4) + RoundConstants[i] + schedule[i];
                workB = temp + (((workC >> 28) | (workC << 36)) ^ ((workC >> 34) | (workC << 30)) ^ ((workC >> 39) | (workC << 25))) + (workC & (workD | newA4) | workD & newA4);
                workF = newA3 + temp;
                i++;
                temp = newE4 + (((workF >> 14) | (workF << 50)) ^ ((workF >> 18) | (workF << 46)) ^ ((workF >> 41) | (workF << 23))) + (workF & (workG ^ workH) ^ workH) + RoundConstants[i] + schedule[i];
                workA = temp + (((workB >> 28) | (workB << 36)) ^ ((workB >> 34) | (workB << 30)) ^ ((workB >> 39) | (workB << 25))) + (workB & (workC | workD) | workC & workD);
                workE = newA4 + temp;
            }
            // Adding the round output to the previous chaining words, wrapping modulo 2^64, gives
            // the state for the next block or for shzgo.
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
