/*
 * Decodes RSA, DSA, EC and Ed keys from raw bytes, with every call taking the same options type.
 */
namespace scuxq
{
    internal interface IKeyDecoder
    {
        sgcjx DecodeRsaKey(byte[] data, bqddo options);

        nagfq DecodeDsaKey(byte[] data, bqddo options);

        nslyd DecodeEcKey(byte[] data, bqddo options);

        myzob DecodeEdKey(byte[] data, bqddo options);
    }
}
