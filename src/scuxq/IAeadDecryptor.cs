/*
 * Decryption contract keyed through Initialize. Decrypt takes nonce, associated data, input and
 * tag spans, fills output and returns an int.
 */
namespace scuxq
{
    internal interface IAeadDecryptor : bvlrw, System.IDisposable
    {
        int Decrypt(xxntc<byte> nonce, xxntc<byte> associatedData, xxntc<byte> input, xxntc<byte> tag, xxntc<byte> output);

        void Initialize(avtqy key);
    }
}
