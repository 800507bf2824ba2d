using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Random numbers for cookies, padding and keys, from the system's cryptographic generator.
	/// </summary>
	internal static class CryptoHelper
	{
		public static byte[] GetRandomBytes(int count)
		{
			return RandomNumberGenerator.GetBytes(count);
		}

		public static RandomNumberGenerator CreateRandomNumberGenerator()
		{
			return RandomNumberGenerator.Create();
		}
	}
}
