/*
 * Looks up the key exchange algorithm and parameters for each supported named group, and filters
 * lists of groups. The static constructor builds a fixed table. Four elliptic-curve groups map to
 * ECDH with a curve name, and five finite-field groups map to DiffieHellman with a key size in
 * bits. xbgyq raises NotSupportedException for any group not in the table.
 */
using Rebex.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Linq;
using static jalleza.hbjdx;

namespace jalleza {
	internal static class moalu {

		static moalu() {
			namedGroupInfos = new Dictionary<hbjdx, tngya> {
				{
					Secp256r1,
					new tngya(AsymmetricKeyAlgorithmId.ECDH, new rfcoe("secp256r1"))
				},
				{
					Secp384r1,
					new tngya(AsymmetricKeyAlgorithmId.ECDH, new rfcoe("secp384r1"))
				},
				{
					Secp521r1,
					new tngya(AsymmetricKeyAlgorithmId.ECDH, new rfcoe("secp521r1"))
				},
				{
					X25519,
					new tngya(AsymmetricKeyAlgorithmId.ECDH, new rfcoe("curve25519"))
				},
				{
					Ffdhe2048,
					new tngya(AsymmetricKeyAlgorithmId.DiffieHellman, new sajys(2048))
				},
				{
					Ffdhe3072,
					new tngya(AsymmetricKeyAlgorithmId.DiffieHellman, new sajys(3072))
				},
				{
					Ffdhe4096,
					new tngya(AsymmetricKeyAlgorithmId.DiffieHellman, new sajys(4096))
				},
				{
					Ffdhe6144,
					new tngya(AsymmetricKeyAlgorithmId.DiffieHellman, new sajys(6144))
				},
				{
					Ffdhe8192,
					new tngya(AsymmetricKeyAlgorithmId.DiffieHellman, new sajys(8192))
				}
			};


		}

		public static tngya xbgyq(this hbjdx namedGroup) {
			if (namedGroupInfos.TryGetValue(namedGroup, out var value)) {
				return namedGroupInfos[namedGroup];
			}
			// The message built from aowmg names the group through sfwow.ncmzl.
			throw new NotSupportedException(apdrl.kmceu(aowmg, sfwow.ncmzl(new hbjdx?(namedGroup))));
		}

		public static IEnumerable<hbjdx> upblq(this IEnumerable<hbjdx> namedGroups) {
			// The null check fires at call time because the method returns a query instead of
			// using yield.
			if (namedGroups == null) {
				throw new ArgumentNullException("namedGroups");
			}
			// Keeps only groups that share no bits with uroei. The query is lazy, so namedGroups
			// is read only when the result is enumerated.
			return from p in namedGroups
			       where (p & uroei) == 0
			       select p;
		}


		public const string aowmg = "Named group is not supported ('{0}').";

	    private static readonly Dictionary<hbjdx, tngya> namedGroupInfos;

	}
}
