/*
 * Hashes a string to a 32-bit FNV-1a value, folding in each UTF-16 character rather than each
 * byte.
 */
namespace TinySftpServer.Utilities
{
    internal sealed class StringHasher
    {
        internal static uint ComputeHash(string text)
        {
            uint hash = 0;
            // Null returns 0, while an empty string returns the starting value 0x811c9dc5.
            if (text != null)
            {
                hash = 0x811c9dc5;
                for (int index = 0; index < text.Length; index++)
                {
                    hash = (text[index] ^ hash) * 0x1000193;
                }
            }
            return hash;
        }
    }
}
