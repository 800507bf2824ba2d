/*
 * TLS signature scheme code points held in a ushort. The legacy entries put the hash in the high
 * byte, as in 0x0401, 0x0501 and 0x0601.
 */
namespace scuxq
{
    internal enum TlsSignatureScheme : ushort
    {
        None = 0,

        RsaPkcs1Sha256 = 0x401,

        RsaPkcs1Sha384 = 0x501,

        RsaPkcs1Sha512 = 0x601,

        EcdsaSecp256r1Sha256 = 0x403,

        EcdsaSecp384r1Sha384 = 0x503,

        EcdsaSecp521r1Sha512 = 0x603,

        RsaPssRsaeSha256 = 0x804,

        /// <summary>
        /// Counts on from 0x0804, so this is 0x0805, and RsaPssPssSha512 ends the run at 0x080B.
        /// </summary>
        RsaPssRsaeSha384,

        RsaPssRsaeSha512,

        Ed25519,

        Ed448,

        RsaPssPssSha256,

        RsaPssPssSha384,

        RsaPssPssSha512,

        RsaPkcs1Sha1 = 0x201,

        EcdsaSha1 = 0x203
    }
}
