/*
 * Builds the encoded Argon2 hash string from parameters, salt and hash, always writing version 19
 * and base64 without padding.
 */
using System;

namespace jalleza
{
	internal static class Argon2HashFormatter
	{
		public const string EncodedHashFormat = "${0}$v=19$m={1},t={2},p={3}${4}${5}";
		private static readonly char[] PaddingCharacters;

		static Argon2HashFormatter()
		{
			PaddingCharacters = new char[]
			{
				'='
			};
		}

		public static string Encode(holxl<byte> salt, Argon2Parameters hashParameters, holxl<byte> hash)
		{
			// Trimming '=' turns the 24 base64 characters of a 16-byte value into 22; the parser
			// pads them back.
			string encodedHash = Convert.ToBase64String(hash.rbpmn()).Trim(PaddingCharacters);
			string encodedSalt = Convert.ToBase64String(salt.rbpmn()).Trim(PaddingCharacters);
			return apdrl.xrqkm(EncodedHashFormat, new object[]
			{
				hashParameters.TypeAsFriendlyString, hashParameters.MemorySizeInKB, hashParameters.Iterations, hashParameters.DegreeOfParallelism, encodedSalt, encodedHash
			});
		}
	}
}
