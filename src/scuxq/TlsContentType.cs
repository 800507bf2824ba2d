/*
 * TLS record content types. Zero marks invalid, and 20 to 23 count up from ChangeCipherSpec.
 */
namespace scuxq
{
    internal enum TlsContentType : byte
    {
        Invalid = 0,

        ChangeCipherSpec = 20,

        Alert,

        Handshake,

        ApplicationData
    }
}
