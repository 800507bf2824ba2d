using System;
using Rebex.Security.Cryptography;

namespace jalleza
{
	/// <summary>
	/// Hash algorithm names (as in the SFTP check-file extension: "md5", "sha1", "sha256" ...)
	/// and their ids. Names are matched without regard to case; an unknown name gives 0.
	/// </summary>
	internal static class SftpHashAlgorithms
	{
		public static HashingAlgorithmId aqxrx(string name)
		{
			switch ((name ?? string.Empty).Trim().ToLowerInvariant())
			{
				case "md5":
					return HashingAlgorithmId.MD5;
				case "md4":
					return HashingAlgorithmId.MD4;
				case "sha1":
					return HashingAlgorithmId.SHA1;
				case "sha224":
					return HashingAlgorithmId.SHA224;
				case "sha256":
					return HashingAlgorithmId.SHA256;
				case "sha384":
					return HashingAlgorithmId.SHA384;
				case "sha512":
					return HashingAlgorithmId.SHA512;
				default:
					return 0;
			}
		}

		public static string vncga(HashingAlgorithmId id)
		{
			switch (id)
			{
				case HashingAlgorithmId.MD5:
					return "md5";
				case HashingAlgorithmId.MD4:
					return "md4";
				case HashingAlgorithmId.SHA1:
					return "sha1";
				case HashingAlgorithmId.SHA224:
					return "sha224";
				case HashingAlgorithmId.SHA256:
					return "sha256";
				case HashingAlgorithmId.SHA384:
					return "sha384";
				case HashingAlgorithmId.SHA512:
					return "sha512";
				default:
					throw new ArgumentOutOfRangeException("id");
			}
		}
	}
}
