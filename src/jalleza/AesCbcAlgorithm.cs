/*
 * AES in CBC mode over fxwhf, built either from mllal.qdivz with CipherMode.CBC or from a given
 * descriptor.
 */
using System.Security.Cryptography;

namespace jalleza
{
	// AES in CBC mode.
	internal class AesCbcAlgorithm : fxwhf
	{
		internal AesCbcAlgorithm()
			: base(mllal.qdivz, CipherMode.CBC)
		{
		}

		internal AesCbcAlgorithm(kygba bCryptSymmetricAlgorithmDescriptor)
			: base(bCryptSymmetricAlgorithmDescriptor)
		{
		}
	}
}
