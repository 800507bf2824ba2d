/*
 * Maps a signature-scheme name to an rbxnm value by lowering it with the invariant culture and
 * matching it against eleven fixed lowercase names, so case never matters; e.g. "ED25519" gives
 * rbxnm.ed25519.
 */
namespace jalleza
{
    using System;
    using System.Net.Sockets;

    internal static class ixhlf
    {
        public static fgfsd<rbxnm> gpsbz(string p0)
        {
            // Null and empty input skip the switch and, like any unrecognised name, end with the
            // fgfsd<rbxnm>.qpudl result below.
            if (!string.IsNullOrEmpty(p0))
            {
                string s = p0.ToLowerInvariant();
                switch (s)
                {
                    case "rsa_pkcs1_sha256": return rbxnm.rsa_pkcs1_sha256;
                    case "rsa_pkcs1_sha384": return rbxnm.rsa_pkcs1_sha384;
                    case "rsa_pkcs1_sha512": return rbxnm.rsa_pkcs1_sha512;
                    case "ecdsa_secp256r1_sha256": return rbxnm.ecdsa_secp256r1_sha256;
                    case "ecdsa_secp384r1_sha384": return rbxnm.ecdsa_secp384r1_sha384;
                    case "ecdsa_secp521r1_sha512": return rbxnm.ecdsa_secp521r1_sha512;
                    case "ed25519": return rbxnm.ed25519;
                    case "ed448": return rbxnm.ed448;
                    case "rsa_pkcs1_sha1": return rbxnm.rsa_pkcs1_sha1;
                    case "ecdsa_sha1": return rbxnm.ecdsa_sha1;
                    case "dsa_sha1": return rbxnm.dsa_sha1;
                }
            }
            return fgfsd<rbxnm>.qpudl;
        }
    }
}
