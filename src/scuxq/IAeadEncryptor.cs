/*
 * Encryption counterpart keyed through Initialize. Encrypt reads nonce, associated data and input,
 * then writes both output and tag.
 */
namespace scuxq
{
    internal interface IAeadEncryptor : bvlrw, System.IDisposable
    {
        void Initialize(jhgwu key);

        int Encrypt(xxntc<byte> nonce, xxntc<byte> associatedData, xxntc<byte> input, xxntc<byte> output, xxntc<byte> tag);
    }
}
