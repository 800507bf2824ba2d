/*
 * Parses an encoded Argon2 string of the form $type$v=19$m=..,t=..,p=..$salt$hash back into
 * Argon2Parameters plus raw salt and hash bytes. TryParseHash splits on '$' and hands the pieces
 * to ParseType, the optional ParseVersion, ParseParameters and ParseNumber. When the version item
 * is present, it shifts the later indices by one. Every failure throws ArgumentException with a
 * message built from the constants here instead of returning false.
 */
using System;
using System.Globalization;

namespace jalleza
{
	internal static class Argon2Specification
	{
		// Errors of the encoded hash format.
		public const string InvalidFormatMessage = "Invalid encoded hash format.";
		public const string UnknownVariantMessage = "Invalid encoded hash format. Unknown Argon2 variant: '{0}'";
		public const string CouldNotParseMessage = "Invalid encoded hash format. Could not parse '{0}'. Found '{1}'.";
		public const string UnsupportedVersionMessage = "Invalid encoded hash format. The Argon2 version '{0}' is not supported.";
		public const string InvalidParameterCountMessage = "Invalid encoded hash format. Invalid number of argon parameters. Expected 'm=<number>,t=<number>,p=<number>'. Found {0}.";
		// Separator of the hash items.
		public static readonly char[] HashItemSeparator;

		private const int SaltFragmentLength = 3;
		private const int HashFragmentLength = 4;

		// Parameters' separator.
		public const char ParameterSeparator = ',';
		// Parameter names.
		public const string VersionPrefix = "v=";
		public const string MemoryPrefix = "m=";
		public const string IterationsPrefix = "t=";
		public const string ParallelismPrefix = "p=";
		// Item counts.
		public const int HashItemCountWithoutVersion = 4;
		public const int ParameterCount = 3;
		public const int HashItemCountWithVersion = 5;
		// Positions of the items after split.
		public const int TypeIndex = 0;
		public const int VersionIndex = 1;
		public const int ParametersIndex = 1;
		// Positions of the parameters and hash parts.
		public const int MemoryParameterIndex = 0;
		public const int IterationsParameterIndex = 1;
		public const int ParallelismParameterIndex = 2;
		public const int SaltIndex = 2;
		public const int HashIndex = 3;

		// Argon2 - Friendly Names
		public const string Argon2DName = "argon2d";
		public const string Argon2IName = "argon2i";
		public const string Argon2IdName = "argon2id";

		static Argon2Specification()
		{
			HashItemSeparator = new char[]
			{
				'$'
			};
		}

		public static Argon2Parameters TryParseHash(string encodedPasswordHashAsUtf8, out byte[] saltOut, out byte[] hashOut)
		{
			if (string.IsNullOrEmpty(encodedPasswordHashAsUtf8))
			{
				throw new ArgumentException(InvalidFormatMessage, "encodedPasswordHash");
			}
			// Dropping empty entries discards the empty piece before the leading '$', so type,
			// parameters, salt and hash give at least four items.
			string[] array = encodedPasswordHashAsUtf8.Split(HashItemSeparator, StringSplitOptions.RemoveEmptyEntries);
			if (array.Length < 4)
			{
				throw new ArgumentException(InvalidFormatMessage, "encodedPasswordHash");
			}
			ilcso type = ParseType(array[0]);
			int parametersIndex = 1;
			int saltIndex = 2;
			int hashIndex = 3;
			// Exactly five items means a version item sits at index 1 and pushes parameters, salt
			// and hash one slot right; any other count keeps the four-item layout.
			if (array.Length == 5)
			{
				ParseVersion(array[1]);
				parametersIndex++;
				saltIndex++;
				hashIndex++;
			}
			Argon2Parameters result = ParseParameters(array[parametersIndex], type);
			string salt = array[saltIndex];
			string hash = array[hashIndex];
			// Padding is restored before decoding: a 22-character salt has remainder 2 and gets
			// '==' to reach 24, and remainder 0 leaves it unchanged; a remainder of 1 still fails
			// in Convert.FromBase64String with FormatException.
			int saltRemainder = salt.Length % 4;
			string paddedSalt = (saltRemainder > 0) ? (salt + new string('=', 4 - saltRemainder)) : salt;
			int hashRemainder = hash.Length % 4;
			string paddedHash = (hashRemainder > 0) ? (hash + new string('=', 4 - hashRemainder)) : hash;
			saltOut = Convert.FromBase64String(paddedSalt);
			hashOut = Convert.FromBase64String(paddedHash);
			return result;
		}

		private static Argon2Parameters ParseParameters(string paramsTriplet, ilcso type)
		{
			string[] array = paramsTriplet.Split(new char[]
			{
				','
			});
			// There must be exactly three comma-separated items, so 'm=1,t=2' or a trailing comma
			// fails.
			if (array.Length != 3)
			{
				throw new ArgumentException(apdrl.kmceu(InvalidParameterCountMessage, paramsTriplet), "encodedPasswordHash");
			}
			// The order is fixed: memory, then iterations, then parallelism, each checked for its
			// own prefix.
			return new Argon2Parameters(type, ParseNumber(array[0], MemoryPrefix), ParseNumber(array[1], IterationsPrefix), ParseNumber(array[2], ParallelismPrefix));
		}

		private static uint ParseVersion(string versionItem)
		{
			uint version = (uint)ParseNumber(versionItem, VersionPrefix);
			// Only version 19 is accepted, matching the value Argon2HashFormatter writes.
			if (version != 19)
			{
				throw new ArgumentException(apdrl.kmceu(UnsupportedVersionMessage, version), "encodedPasswordHash");
			}
			return version;
		}

		private static int ParseNumber(string item, string prefix)
		{
			if (string.IsNullOrEmpty(item) || !item.StartsWith(prefix))
			{
				throw new ArgumentException(apdrl.esukn(CouldNotParseMessage, prefix, item), "encodedPasswordHash");
			}
			int result;
			// NumberStyles.None with the invariant culture allows digits only: a sign, spaces, no
			// digits, or a value above int.MaxValue makes TryParse fail.
			if (!NumberParser.TryParseInt32(item.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out result))
			{
				throw new ArgumentException(apdrl.esukn(CouldNotParseMessage, prefix, item), "encodedPasswordHash");
			}
			return result;
		}

		private static ilcso ParseType(string typeItem)
		{
			// Matching is case-sensitive, so 'Argon2id' is rejected.
			switch (typeItem)
			{
				case Argon2IName:
					return ilcso.qyfww;
				case Argon2DName:
					return ilcso.tyazg;
				case Argon2IdName:
					return ilcso.byjxg;
				default:
					throw new ArgumentException(apdrl.kmceu(UnknownVariantMessage, typeItem), "encodedPasswordHash");
			}
		}

		private static class NumberParser
		{
			public static bool TryParseInt32(string text, NumberStyles styles, CultureInfo culture, out int result)
			{
				return int.TryParse(text, styles, culture, out result);
			}
		}
	}
}
