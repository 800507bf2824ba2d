/*
 * Size constants in bytes for authenticated encryption: a 12-byte nonce, a 16-byte tag and block,
 * and an 8-byte minimum tag, plus the text for a failed tag check.
 */
namespace scuxq
{
    internal static class AeadConstants
    {
        public const int MinTagSize = 8;

        public const int NonceSize = 12;

        public const int TagSize = 16;

        public const int BlockSize = 16;

        public const string TagCheckFailedMessage = "Authentication tag check failed.";
    }
}
