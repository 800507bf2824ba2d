/*
 * A static set of string helpers: null-checking wrappers over framework search, formatting with
 * the invariant culture, hex and Base32 conversion between bytes and text, ASCII character-class
 * tests, and reading or writing text on streams through an Encoding's decoder and encoder. The
 * Base32 encoder cuts the input into 5-byte groups and emits 8 characters per group from a shared
 * alphabet and mask table, padding a short final group with '='. The decoder walks the text in
 * 8-character blocks and uses where padding starts to decide how many bytes each block yields. The
 * shared tables are only read, so the members keep no state between calls.
 */
namespace jalleza
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;


    /// <summary>
    /// Provides helper methods related to string types and operations.
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>
        /// AllowNull lets ToBase32 turn a null array into the text "0" and lets FromBase32 turn "0"
        /// back into null; without it both throw on null.
        /// </summary>
        [Flags]
        public enum Base32Options { None = 0, AllowNull = 0x1 }

        /// <summary>
        /// EncodeBufferSize counts chars per chunk in WriteString; DecodeBufferSize counts bytes
        /// per read in ReadString.
        /// </summary>
        internal const int EncodeBufferSize = 2048;
        internal const int DecodeBufferSize = 4096;
        /// <summary>
        /// Indices 0..31 are the 32 Base32 symbols: 'A'..'Z' are 0..25 and '2'..'7' are 26..31; the
        /// masks only ever produce those indices, and padding is appended through PaddingChar
        /// instead.
        /// </summary>
        private static readonly char[] Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567=".ToCharArray();
        /// <summary>
        /// Each mask selects one 5-bit group of a 40-bit value, highest first; mask i pairs with
        /// right shift 35 - 5*i, e.g. 0xF800000000 &gt;&gt; 35 gives bits 39..35.
        /// </summary>
        private static readonly long[] Base32Masks =
        {
            0xF800000000L, 0x7C0000000L, 0x3E000000L, 0x1F00000L,
            0xF8000L, 0x7C00L, 0x3E0L, 0x1FL
        };
        /// <summary>
        /// Inverse of the alphabet order: 'A' (65) - 65 = 0, and '2' (50) - 24 = 26 up to '7' (55)
        /// - 24 = 31.
        /// </summary>
        private const int LetterOffset = 65, DigitOffset = 24;
        private const char PaddingChar = '=';


        /// <summary>
        /// Writes each char at the mirrored index, so "abc" gives "cba" and an empty string gives
        /// an empty string.
        /// </summary>
        public static string Reverse(this string p0)
        {
            if (p0 == null) throw new ArgumentNullException("value");

            var last = p0.Length - 1;
            var chars = new char[p0.Length];
            for(var i = 0; i <= last; i++) chars[last - i] = p0[i];
            return new string(chars);
        }

        public static int LastIndexOf(string p0, char p1)
        {
            if (p0 == null) throw new ArgumentNullException("str", "String cannot be null.");

            return p0.LastIndexOf(p1);
        }

        public static int LastIndexOfAny(string p0, params char[] p1)
        {
            if (p0 == null) throw new ArgumentNullException("str", "String cannot be null.");

            return p0.LastIndexOfAny(p1);
        }

        public static int IndexOfAny(string p0, params char[] p1)
        {
            if (p0 == null) throw new ArgumentNullException("str", "String cannot be null.");

            return p0.IndexOfAny(p1);
        }

        /// <summary>
        /// Ordinal search through string.Contains; the overload below lets the caller choose the
        /// comparison, and any index of 0 or more means found.
        /// </summary>
        public static bool ContainsText(this string p0, string p1)
        {
            if (p0 == null) throw new ArgumentNullException("str", "String cannot be null.");

            return p0.Contains(p1);
        }

        public static bool ContainsText(this string p0, string p1, StringComparison p2)
        {
            if (p0 == null) throw new ArgumentNullException("str", "String cannot be null.");

            return p0.IndexOf(p1, p2) >= 0;
        }

        public static bool IsNullOrWhiteSpace(string p0)
        {
            return string.IsNullOrWhiteSpace(p0);
        }

        

        /// <summary>
        /// With no arguments the format text is returned untouched, so a message holding a literal
        /// brace such as "a{b" is not parsed and does not throw.
        /// </summary>
        public static string FormatIfArgs(string p0, params object[] p1)
        {
            if (p1 == null || p1.Length == 0) return p0;

            return string.Format(CultureInfo.InvariantCulture, p0, p1);
        }

        public static string Concat(params string[] p0)
        {
            if (p0 == null) throw new ArgumentNullException("values");

            return string.Concat(p0);
        }

        /// <summary>
        /// Null entries are skipped, and each other value is formatted with the invariant culture,
        /// so 1.5 becomes "1.5" whatever the current culture is.
        /// </summary>
        public static string ConcatObjects(params object[] p0)
        {
            if (p0 == null) throw new ArgumentNullException("values");

            var sb = new StringBuilder();
            foreach(var obj in p0)
            {
                if (obj == null) continue;

                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", obj);
            }

            return sb.ToString();
        }

        public static string FormatInvariant(string p0, params object[] p1)
        {
            return string.Format(CultureInfo.InvariantCulture, p0, p1);
        }

        public static string FormatInvariant(string p0, object p1)
        {
            return string.Format(CultureInfo.InvariantCulture, p0, p1);
        }

        public static string FormatInvariant(string p0, object p1, object p2)
        {
            return string.Format(CultureInfo.InvariantCulture, p0, p1, p2);
        }

        public static string FormatInvariant(string p0, object p1, object p2, object p3)
        {
            return string.Format(CultureInfo.InvariantCulture, p0, p1, p2, p3);
        }

        public static string Replace(string p0, string p1, string p2)
        {
            if (p0 == null) throw new ArgumentNullException("str", "String cannot be null.");

            return p0.Replace(p1, p2);
        }


        /// <summary>
        /// Converts char to lower case just like String.ToLower() invariant does this.
        /// </summary>
        public static char ToLowerInvariant(char p0)
        {
            return char.ToLower(p0, CultureInfo.InvariantCulture);
        }

        public static char ToUpperInvariant(char p0)
        {
            return char.ToUpper(p0, CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Reads pairs of digits, high nibble first: "1aF0" gives {0x1A, 0xF0}. No prefix is
        /// accepted, because an 'x' fails in HexDigitValue. An empty string yields an empty array,
        /// and an odd length is rejected before any digit is read.
        /// </summary>
        public static byte[] FromHex(string p0)
        {
            if (p0 == null) throw new ArgumentNullException("data", "String cannot be null.");
            if (p0.Length == 0) return new byte[0];
            if (p0.Length % 2 == 1) throw new ArgumentException("String has invalid length.", "data");

            var b = new byte[p0.Length / 2];
            var i = 0;
            for (var pos = 0; i < b.Length; i++, pos += 2)
                b[i] = ((byte)((HexDigitValue(p0, pos) << 4) | HexDigitValue(p0, pos + 1)));
            return b;
        }

        /// <summary>
        /// Accepts both letter cases; the exception reports the character index inside the whole
        /// string, not the byte index.
        /// </summary>
        private static int HexDigitValue(string p0, int p1)
        {
            var c = p0[p1];
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;

            throw new FormatException(FormatInvariant(
                "Character at position {0} is not a valid hexadecimal digit.", p1));
        }

        /// <summary>
        /// Each byte is handed in order to ykvmd.detqx with the builder and the format "{0:x2}";
        /// the result is whatever the builder holds afterwards.
        /// </summary>
        public static string ToHex(byte[] p0)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < p0.Length; i++) ykvmd.detqx(sb, "{0:x2}", p0[i]);
            return sb.ToString();
        }

        /// <summary>
        /// These wrappers pass no culture or style, so parsing follows the current culture's
        /// defaults.
        /// </summary>
        public static bool TryParseInt32(string p0, out int p1)
        {
            return int.TryParse(p0, out p1);
        }

        public static bool TryParseInt64(string p0, out long p1)
        {
            return long.TryParse(p0, out p1);
        }

        public static bool TryParseDateTime(string p0, out DateTime p1)
        {
            return DateTime.TryParse(p0, out p1);
        }

        public static bool TryParseEnum<TEnum>(string p0, bool p1, out TEnum p2) where TEnum : struct
        {
            return Enum.TryParse<TEnum>(p0, p1, out p2);
        }


        /// <summary>
        /// Returns timezone offset based on the supplied timezone abbreviation (e.g. understands UTC, GMT, CST, PST, etc.).
        /// </summary>
        public static TimeSpan GetTimeZoneOffset(string p0)
        {
            // Uppercased with the invariant culture, so matching ignores case: "pdt" gives -7
            // hours. Only the listed abbreviations are known; anything else throws qusrp with the
            // text it was given.
            switch (p0.ToUpperInvariant())
            {
                case "UTC":
                case "GMT":
                case "UT":
                case "Z":
                    return TimeSpan.Zero;

                case "AST": return new TimeSpan(-4, 0, 0);
                case "ADT": return new TimeSpan(-3, 0, 0);
                case "EST": return new TimeSpan(-5, 0, 0);
                case "EDT": return new TimeSpan(-4, 0, 0);
                case "CST": return new TimeSpan(-6, 0, 0);
                case "CDT": return new TimeSpan(-5, 0, 0);
                case "MST": return new TimeSpan(-7, 0, 0);
                case "MDT": return new TimeSpan(-6, 0, 0);
                case "PST": return new TimeSpan(-8, 0, 0);
                case "PDT": return new TimeSpan(-7, 0, 0);
            }

            throw new qusrp(FormatInvariant("Unknown time zone ({0}).", p0));
        }

        /// <summary>
        /// Returns true and corresponding Byte value if the specified string represents a byte (hex value).
        /// </summary>
        public static bool TryParseHexByte(string p0, out byte p1)
        {
            p1 = 0;

            // At most four chars fit "0x" plus two digits.
            if (p0 == null || p0.Length == 0 || p0.Length > 4) return false;

            var hex = false;
            for (var i = 0; i < p0.Length; i++)
            {
                var c = p0[i];
                
                // Every char must be a hex digit, except that index 1 may be 'x' or 'X' when index
                // 0 is '0'.
                if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F')
                    || (i == 1 && (c == 'x' || c == 'X') && p0[0] == '0')))
                    return false;

                // Once the prefix is seen the flag must stay true; without this skip, the next
                // iteration would reset it to false because its index is no longer 1.
                if (hex) continue;
                
                hex = (i == 1 && (c == 'x' || c == 'X') && p0[0] == '0');
            }

            // A bare "0x" has no digits and is refused. Without a prefix, more than two digits
            // cannot fit a byte, so "0xff" passes but "fff" fails.
            if (hex)
            {
                if (p0.Length == 2) 
                    return false;
            }
            else
            {
                if (p0.Length > 2) 
                    return false;
            }


            // Convert.ToByte with base 16 accepts the optional "0x" prefix, so "0xff" gives 255.
            p1 = Convert.ToByte(p0, 16);
            return true;
        }

        /// <summary>
        /// Returns whether the string represents encoded Int32 and also returns the encoded value byref.
        /// </summary>
        public static bool TryParseHexInt32(string p0, out int p1)
        {
            p1 = 0;

            // Ten chars fit "0x" plus eight digits.
            if (p0 == null || p0.Length == 0 || p0.Length > 10) return false;

            var hex = false;
            for (var i = 0; i < p0.Length; i++)
            {
                var c = p0[i];

                if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F')
                    || (i == 1 && (c == 'x' || c == 'X') && p0[0] == '0')))
                    return false;

                if (hex) continue;

                // The prefix is detected the same way as in TryParseHexByte, and the continue
                // above keeps it set.
                hex = (i == 1 && (c == 'x' || c == 'X') && p0[0] == '0');
            }

            if (hex)
            {
                if (p0.Length == 2) return false;
            }
            else
            {
                // Eight digits are the most that fit 32 bits.
                if (p0.Length > 8) return false;
            }

            try
            {
                // Base-16 conversion reads eight digits as two's complement, so "FFFFFFFF" gives
                // -1 rather than failing; any exception still turns into false.
                p1 = Convert.ToInt32(p0, 16);
                return true;
            }
            catch { return false; }
        }

        public static string ToBase32(byte[] p0)
        {
            return ToBase32(p0, Base32Options.None);
        }

        /// <summary>
        /// Base32 encode data.
        /// </summary>
        public static string ToBase32(byte[] p0, Base32Options p1)
        {
            // Validate input data.
            if (p0 == null)
            {
                if ((p1 & Base32Options.AllowNull) == 0) throw new ArgumentNullException("data");

                return "0";
            }

            var sb = new StringBuilder();
            var @is = new MemoryStream(p0);

            // A read shorter than 5 bytes happens only at the end of the array, so the partial
            // group is padded and the loop stops; an exact multiple of 5 ends on a read of 0.
            while (true)
            {
                var buffer = new byte[5];
                var amount = @is.Read(buffer, 0, buffer.Length);
                if (amount == 0) break;
                if (amount != buffer.Length) { EncodeLastBlock(buffer, amount, sb); break; }
                EncodeBlock(buffer, sb);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The empty-bodied loop packs the 5 bytes big-endian into 40 bits. Each char then takes
        /// the next 5 bits: {0,0,0,0,1} gives "AAAAAAAB".
        /// </summary>
        private static void EncodeBlock(byte[] p0, StringBuilder p1)
        {
            long a = p0[0];
            for (var i = 1; i < 5; a <<= 8, a += p0[i], i++) ;

            var lShift = 35;

            for (var i = 0; i < 8; lShift -= 5, i++)
            {
                var index = (int)((a & Base32Masks[i]) >> lShift);
                p1.Append(Base32Alphabet[index]);
            }
        }

        /// <summary>
        /// Shifting on all five positions leaves missing bytes as zeros, so the data sits in the
        /// top bits. Chars are emitted while fewer than p1*8 bits are covered, so 1, 2, 3 or 4
        /// bytes give 2, 4, 5 or 7 chars and '=' fills the rest. A single 0xFF gives bits 11111
        /// then 11100, index 31 then 28, so the result is "74======".
        /// </summary>
        private static void EncodeLastBlock(byte[] p0, int p1, StringBuilder p2)
        {
            long num = 0;
            for (var i = 0; i < 5; i++)
            {
                if (i > 0) num <<= 8;
                if (i < p1) num += p0[i];
            }

            var num2 = p1 << 3;
            var done = 0;
            var index = 0;
            for (var lShift = 35; index < 8; lShift -= 5, index++)
            {
                if (done < num2)
                {
                    var num4 = (int)((num & Base32Masks[index]) >> lShift);
                    p2.Append(Base32Alphabet[num4]);
                    done += 5;
                }
                else
                {
                    p2.Append(PaddingChar);
                }
            }
        }

        public static byte[] FromBase32(string p0)
        {
            return FromBase32(p0, Base32Options.None);
        }

        /// <summary>
        /// Base32 decode data.
        /// </summary>
        public static byte[] FromBase32(string p0, Base32Options p1)
        {
            if (p0 == null)
            {
                if ((p1 & Base32Options.AllowNull) == 0) throw new ArgumentNullException("data");

                return okxbb.rvetm;
            }
            // An empty string returns the same value as a null input allowed by AllowNull.
            if (p0.Length == 0) return okxbb.rvetm;


            // A one-char string is refused unless AllowNull is set. "0" then maps back to null,
            // and any other single char fails the length check below.
            if (p0.Length == 1)
            {
                if ((p1 & Base32Options.AllowNull) == 0) throw new FormatException("Data are not base32 encoded.");
                if (p0[0] == '0') return null;
            }

            // length must be multiple of 8
            if ((p0.Length & 7) > 0) throw new FormatException("Data are not base32 encoded.");

            // The bytes gathered for every block go into bs, which is passed by ref to
            // DecodeBlock; the method returns bs.eqyxm().
            var bs = blnea.fnpvo<byte>(8);
            var reader = new holxl<char>(p0.ToCharArray());

            // Each step passes the 8 chars starting at i, taken through reader.vodjp(i, 8), to
            // DecodeBlock, in order.
            for (var i = 0; i < p0.Length; i += 8)
                DecodeBlock(reader.vodjp(i, 8), ref bs);

            return bs.eqyxm();
        }

        /// <summary>
        /// The first '=' decides how many bytes the block holds, matching EncodeLastBlock: none
        /// gives 5, position 2 gives 1, 4 gives 2, 5 gives 3 and 7 gives 4. Any other position
        /// throws.
        /// </summary>
        private static void DecodeBlock(holxl<char> p0, ref ljkvq<byte, dsjzz<byte>> p1)
        {
            var index = p0.vgiix(PaddingChar);

            int loops;
            switch (index)
            {
                case -1: loops = 5; break;
                case 2: loops = 1; break;
                case 4: loops = 2; break;
                case 5: loops = 3; break;
                case 7: loops = 4; break;
                default: throw new FormatException("Padding does not match base32 encoding.");
            }

            long num2 = 0;
            // Builds a 40-bit value 5 bits per char over p0.kgqrq chars. '=' is neither a letter
            // nor a digit, so it adds nothing but still shifts, which keeps the data bits at the
            // top as the encoder placed them.
            for (var i = 0; i < p0.kgqrq; i++)
            {
                if (i > 0) num2 <<= 5;
                if (char.IsLetter(p0[i])) num2 += p0[i] - LetterOffset;
                else if (char.IsDigit(p0[i])) num2 += p0[i] - DigitOffset;
            }
            
            // A shift of 32 takes the top byte of the 40 bits, then each step moves 8 bits lower.
            // For "74======" it yields the single byte 0xFF.
            for (int i = 0, j = 32; i < loops; i++, j -= 8)
                p1.jcgbv((byte)((num2 >> j) & 0xffL));
        }


        /// <summary>
        /// Only ASCII ranges count, so letters such as 'é' and digits from other scripts return
        /// false.
        /// </summary>
        public static bool IsAsciiLetter(char p0)
        {
            return p0 >= 'a' && p0 <= 'z' || p0 >= 'A' && p0 <= 'Z';
        }

        public static bool IsAsciiDigit(char p0)
        {
            return p0 >= '0' && p0 <= '9';
        }

        public static bool IsAsciiLetterOrDigit(char p0)
        {
            return IsAsciiLetter(p0) || IsAsciiDigit(p0);
        }

        public static bool IsNumeric(string p0)
        {
            if (p0 == null) throw new ArgumentNullException("text");
            // An empty string returns false here because the range overload would reject start 0
            // on a zero-length string.
            if (p0.Length == 0) return false;
            return IsNumeric(p0, 0, p0.Length);
        }

        /// <summary>
        /// Only the digits '0'..'9' pass, so signs and decimal points fail: "-1" is false. A count
        /// of 0 with a valid start returns true.
        /// </summary>
        public static bool IsNumeric(string p0, int p1, int p2)
        {
            if (p0 == null) throw new ArgumentNullException("text");
            if (p1 < 0 || p1 >= p0.Length) throw new ArgumentException("start");
            if (p2 < 0 || p1 + p2 > p0.Length) throw new ArgumentException("count");

            for (var i = 0; i < p2; i++)
                if (!IsAsciiDigit(p0[p1++]))
                    return false;

            return true;
        }

        public static bool IsAlphanumeric(string p0)
        {
            if (p0 == null) throw new ArgumentNullException("text");

            // caller may wish to check for empty strings by themselves

            for (var i = 0; i < p0.Length; i++)
                if (!IsAsciiLetterOrDigit(p0[i]))
                    return false;

            // An empty string returns true.
            return true;
        }

        /// <summary>
        /// p1 lists extra allowed chars, so IsAlphanumeric("a-b", '-') is true; a null or empty
        /// list falls back to letters and digits only.
        /// </summary>
        public static bool IsAlphanumeric(string p0, params char[] p1)
        {
            if (p0 == null) throw new ArgumentNullException("text");

            if (p1 == null || p1.Length == 0) return IsAlphanumeric(p0);

            for (var i = 0; i < p0.Length; i++)
                if (!IsAsciiLetterOrDigit(p0[i]) && Array.IndexOf<char>(p1, p0[i]) < 0) return false;

            return true;
        }


        internal static string ReadString(Stream p0, Encoding p1)
        {
            if (p0 == null) throw new ArgumentNullException("input");
            if (p1 == null) throw new ArgumentNullException("encoding");

            // The same decoder is used for every chunk, so a multi-byte sequence split between two
            // reads is completed on the next read.
            var dd = p1.GetDecoder();
            var sb = new StringBuilder();
            var bs = new byte[DecodeBufferSize];
            // Sized by GetMaxCharCount, so one full buffer of bytes always fits in chs.
            var chs = new char[p1.GetMaxCharCount(DecodeBufferSize)];
            int read;

            while ((read = p0.Read(bs, 0, bs.Length)) > 0)
            {
                int cc;
                try { cc = dd.GetChars(bs, 0, read, chs, 0); }
                catch (DecoderFallbackException ex) { throw new InvalidOperationException("Unable to decode string. " + ex.Message, ex); }

                sb.Append(chs, 0, cc);
            }

            return sb.ToString();
        }
        
        /// <summary>
        /// Copies up to 2048 chars per chunk and encodes them with flush false, so the encoder
        /// keeps state between chunks. 5000 chars go out as 2048, 2048 and 904, and an empty string
        /// writes nothing.
        /// </summary>
        public static void WriteString(string p0, Stream p1, Encoding p2)
        {
            if (p0 == null) throw new ArgumentNullException("data");
            if (p2 == null) throw new ArgumentNullException("encoding");
            if (p1 == null) throw new ArgumentNullException("output");

            var en = p2.GetEncoder();
            // Sized by GetMaxByteCount, so one full chunk of chars always fits in bs.
            var bs = new byte[p2.GetMaxByteCount(EncodeBufferSize)];
            var chs = new char[EncodeBufferSize];
            int count;

            for (var j = 0; (count = Math.Min(EncodeBufferSize, p0.Length - j)) > 0; j += count)
            {
                for (var i = 0; i < count; i++) chs[i] = p0[j + i];
                int mc;
                try { mc = en.GetBytes(chs, 0, count, bs, 0, false); }
                catch (EncoderFallbackException ex) { throw new InvalidOperationException("Unable to encode string. " + ex.Message, ex); }
                p1.Write(bs, 0, mc);
            }
        }
    }
}
