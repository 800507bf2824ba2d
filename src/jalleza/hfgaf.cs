/*
 * Value type pairing a string with a bool, both public mutable fields.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace jalleza
{
	internal struct hfgaf
	{
        public string ilbba;
        public bool tznqe;
    }
}
