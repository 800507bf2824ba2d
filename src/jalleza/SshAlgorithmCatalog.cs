/*
 * SSH algorithm catalog: the parameterless string[] methods list names, and single-name methods
 * resolve a name to a HashingAlgorithm, SshHostKey, SshCipherAlgorithm, SshMac or nullable int.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace jalleza
{
	internal interface SshAlgorithmCatalog
	{
		string[] ormwu(string p0);

		HashingAlgorithm qqgxz(string p0);

		/// <summary>
		/// Try-style lookup: the bool result reports success and the parameters come back through
		/// the out argument.
		/// </summary>
		bool gplha(int p0, out DiffieHellmanParameters p1);

		int[] mcesp();

		string[] kwzpn();

		SshHostKey waxap(string p0);

		string[] tiyxb();

		SshCipherAlgorithm wasfl(string p0, bool p1);

		string[] gfvda(string p0);

		SshMac cdamu(string p0);

		string[] tfdbu();

		int? jasjj(string p0);

		string[] iobir();
	}
}
