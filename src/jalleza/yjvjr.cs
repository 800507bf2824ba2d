namespace jalleza {
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Constants used cross all TLS 1.3 classes.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Reviewed.")]
    internal static class yjvjr
    {
        public const string ryign = "<Null>";

        // ReSharper disable once StringLiteralTypo
        public const string yxwlz = "TLS 1.3";

        /// <summary>
        /// Format string; the {0} placeholder takes the object's name when the text is built.
        /// </summary>
        internal const string yyvbr = yxwlz + ": Cannot access a disposed instance ({0}).";

        public const string rtjse = yxwlz + " - Unexpected error.";

        public const string kbsfe = "TLS 1.3 Record counter overflow.";

        /// <summary>
        /// The certificate command size
        /// </summary>
        public const byte nliki = 4;

        public const string fzeyj = "Receive channel closed (read 0 bytes).";

        /// <summary>
        /// Format string with one placeholder, {0}, for the name of the invalid object.
        /// </summary>
        public const string tghnm = yxwlz + ": Object is not valid ({0}).";

        /// <summary>
        /// 2^14 bytes, the largest plaintext fragment a TLS record may carry; the other length
        /// limits are derived from it.
        /// </summary>
        public const int xmelp = 16384;

        /// <summary>
        /// Maximal acceptable length of TLS 1.3 payload.
        /// 16 KB (2^14) acceptable data
        /// +256 additional content of Secure Application Layer Protocol
        /// 16,384 (2^14) 
        /// Additional 256 bytes of data that are used by Secure Application Layer Protocol.
        /// </summary>
        public const int cosuy = xmelp + 256;

        /// <summary>
        /// One byte above the maximal plaintext length, so a length equal to this value is already
        /// too long.
        /// </summary>
        public const int oxeob = xmelp + 1;

        /// <summary>
        /// The length of the TLS Record Layer Header.
        /// </summary>
        public const int umdif = 5;

        public const byte xeqnh = 0;

        /// <summary>
        /// Prints the undefined value in hexadecimal; for example 26 becomes "0x1A".
        /// </summary>
        public const string dgovb = "The value is not defined (0x{0:X}).";

        public const string ooxsk = "Unexpected alert size.";

        public const string jmsmq = "Invalid raw (byte[]) data for extension.";

        /// <summary>
        /// Used below as the starting value of the selected identity index, meaning no identity has
        /// been chosen yet.
        /// </summary>
        public const int iwncl = -1;

        public const int rnyeu = 5;

        /// <summary>
        /// Limits the maximal number of certificates per Rebex.Net.Tls13.Certificates.Certificate command. The specification
        /// sets '2^24 - 1' as theoretical limit, however this number is inpractical so the limit is lowered to 100.
        /// </summary>
        /// <remarks>
        /// To send 100 certificates, an application would need to be very advanced. Hence this limit should not affect any
        /// practical uses of the TLS.
        /// </remarks>
        public const int vbazb = 100;

        /// <summary>
        /// Maximal number of provided certificates per intermediate certificates.
        /// </summary>
        public const int yffdq = 0x32;

        /// <summary>
        /// The maximal value of the TLS record layer header sequence number is reached.
        /// </summary>
        public const int stccs = -1;

        /// <summary>
        /// A class is invalidating.
        /// </summary>
        public const int vguvq = -2;

        /// <summary>
        /// The resumption is not possible.
        /// </summary>
        public const int lfsxi = -3;

        /// <summary>
        /// The reasons why the result of resumption is 'Rebex.Net.Tls13.ResumptionErrorCode'.
        /// </summary>
        public const int bynew = 0;

        public const int mxhus = 1;

        public const int gbomh = -255;

        public const int gjbqt = -1;

        /// <summary>
        /// One shared empty array, so callers that need empty data do not allocate a new one each
        /// time.
        /// </summary>
        public static readonly byte[] jjgnk = new byte[0];

        /// <summary>
        /// Written in hexadecimal; it equals 24,000,000 in decimal.
        /// </summary>
        public static readonly ulong fbxcc = 0x16E3600;
    }
}
