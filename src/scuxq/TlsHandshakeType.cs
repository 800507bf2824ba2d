/*
 * TLS handshake message types that use their protocol byte values, plus custom codes 111 to 117.
 */
namespace scuxq
{
    internal enum TlsHandshakeType : byte
    {
        HelloRequest = 0,

        ClientHello = 1,

        ServerHello = 2,

        NewSessionTicket = 4,

        EndOfEarlyData = 5,

        EncryptedExtensions = 8,

        Certificate = 11,

        CertificateRequest = 13,

        CertificateVerify = 15,

        Finished = 20,

        KeyUpdate = 24,

        /// <summary>
        /// Value 254 sits far above the other standard types.
        /// </summary>
        MessageHash = 254,

        Custom111 = 111,

        Custom112 = 112,

        Custom113 = 113,

        Custom114 = 114,

        Custom115 = 115,

        Custom116 = 116,

        /// <summary>
        /// Implicitly 117, one after Custom116.
        /// </summary>
        Custom117
    }
}
