/*
 * Converts between byte arrays and PrivateKeyInfo objects in both directions.
 */
using Rebex.Security.Cryptography.Pkcs;
using System.Runtime.CompilerServices;

namespace scuxq
{
    internal interface IPrivateKeyInfoCodec
    {
        PrivateKeyInfo Decode(byte[] data);

        byte[] Encode(PrivateKeyInfo keyInfo);
    }
}
