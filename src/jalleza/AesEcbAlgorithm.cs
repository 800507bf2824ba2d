using System.Security.Cryptography;

namespace jalleza
{
	// AES in ECB mode.
	internal class AesEcbAlgorithm : fxwhf
	{
		internal AesEcbAlgorithm()
			: base(mllal.qdivz, CipherMode.ECB)
		{
		}

		internal AesEcbAlgorithm(kygba bCryptSymmetricAlgorithmDescriptor)
			: base(bCryptSymmetricAlgorithmDescriptor)
		{
		}

		// Init without IV as ECB does not use IVs
		internal override ICryptoTransform qyprz(tueug mode, byte[] rgbKey, byte[] rgbIV)
		{
			// Any IV the caller passes is discarded, so ECB transforms never depend on it.
			return base.qyprz(mode, rgbKey, null);
		}
	}
}
