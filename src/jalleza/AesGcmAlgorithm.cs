/*
 * Configures AES-GCM over a descriptor made from mllal.qdivz with the GCM chaining mode, and
 * creates AesGcmTransform instances for it. Nonce, tag size and associated data are settable state
 * that qyprz reads. The four Create methods ignore that state and take the tag size from the
 * transform settings instead. BuildTransform is the single place where a mode picks the native
 * cipher type parameter: tueug.dabho gets dnrse.eivvs, and any other mode gets dnrse.ouybh.
 */
using System;
using System.Security.Cryptography;

namespace jalleza
{
	// AES in GCM mode.
	internal class AesGcmAlgorithm : fxwhf, olgcr
	{
		public const string NonceSizeMessage = "AesGcmBcryptAlgorithm  - Nonce (IV) should have size 12 bytes.";

		private int _authTagSize;

		private byte[] _nonce;

		private byte[] _associatedData;

		public AesGcmAlgorithm()
			: base(kygba.vvqed(mllal.qdivz, "ChainingModeGCM"))
		{
			ResetDefaults();
		}

		public AesGcmAlgorithm(kygba descriptor)
			: base(descriptor)
		{
			ResetDefaults();
		}

		public virtual byte[] Nonce
		{
			get
			{
				return _nonce;
			}
			set
			{
				_nonce = value;
			}
		}

		public virtual int AuthTagSize
		{
			get
			{
				return _authTagSize;
			}
			set
			{
				// Accepts 1 to 16 bytes; 16 is also the default that ResetDefaults sets through
				// this setter.
				if ((value <= 0) || (value > 16))
				{
					throw new ArgumentOutOfRangeException("value");
				}
				_authTagSize = value;
			}
		}

		public virtual byte[] AssociatedData
		{
			get
			{
				return _associatedData;
			}
			set
			{
				_associatedData = value;
			}
		}

		public virtual lervk CreateEncryptor(byte[] rgbKey, qhnfm transformSettings)
		{
			return CreateTransform<lervk>(tueug.dabho, rgbKey, transformSettings);
		}

		public virtual jldfg CreateDecryptor(byte[] rgbKey, qhnfm transformSettings)
		{
			return CreateTransform<jldfg>(tueug.nkqms, rgbKey, transformSettings);
		}

		public wlkpr CreateAuthenticatedEncryptor(byte[] rgbKey, qhnfm transformSettings)
		{
			return CreateTransform<wlkpr>(tueug.dabho, rgbKey, transformSettings);
		}

		public ugkft CreateAuthenticatedDecryptor(byte[] rgbKey, qhnfm transformSettings)
		{
			return CreateTransform<ugkft>(tueug.nkqms, rgbKey, transformSettings);
		}

		public override void jzqkp()
		{
			bzsuu = wxmgm.pzyxu(12); // NIST SP 800-38D mentions 96bits = 12 bytes as the recommended IV size.
		}

		protected override bool xffdc(byte[] value)
		{
			return (value == null) || (value.Length == 12); // Only a single IV size is supported for GCM at this point.
		}

		internal override ICryptoTransform qyprz(tueug mode, byte[] rgbKey, byte[] rgbIV)
		{
			byte[] nonce = Nonce ?? GetOrCreateNonce(mode);
			return BuildTransform(mode, rgbKey, rgbIV, AuthTagSize, nonce, AssociatedData);
		}

		private byte[] GetOrCreateNonce(tueug mode)
		{
			// When Nonce is null, decrypt mode (tueug.nkqms) yields null, and any other mode gets
			// a new 16-byte value from wxmgm.smdtx.
			if (Nonce != null || mode == tueug.nkqms)
			{
				return Nonce;
			}
			return wxmgm.smdtx(16);
		}

		private void ResetDefaults()
		{
			Nonce = null;
			AuthTagSize = 16;
		}

		private TGcmTransform CreateTransform<TGcmTransform>(tueug mode, byte[] rgbKey, qhnfm transformSettings)
			where TGcmTransform : class
		{
			// A null key fails here, before its length reaches aamqe.ciyoy and wxmgm.ejixc.
			if (rgbKey == null)
			{
				throw new ArgumentNullException("rgbKey");
			}
			wxmgm.ejixc(aamqe.ciyoy(rgbKey.Length));

			// The 'as' cast succeeds for all four Create methods because AesGcmTransform
			// implements lervk, jldfg, wlkpr and ugkft.
			return BuildTransform(mode, rgbKey, null, transformSettings.lrklb, null, null) as TGcmTransform;
		}

		private wljpp BuildTransform(tueug mode, byte[] rgbKey, byte[] rgbIV, int authTagSize, byte[] authTag, byte[] associatedData)
		{
			var aesGcm = new AesGcmTransformParameters(new kjfng(wxmgm.jatdo, mode, rgbKey, rgbKey.Length, rgbIV, new int?(16)), authTag, authTagSize, associatedData);
			if (mode != tueug.dabho)
			{
				return new AesGcmTransform<dnrse.ouybh>(aesGcm);
			}
			return new AesGcmTransform<dnrse.eivvs>(aesGcm);
		}
	}
}
