/*
 * Carries the kjfng transform parameters together with the GCM tag, preferred tag size and
 * associated data that AesGcmTransform reads in its constructor.
 */
using System;

namespace jalleza
{
	internal class AesGcmTransformParameters
	{
		private kjfng _transformParameters;

		private int _preferredAuthTagSize;

		private byte[] _authTag;

		private byte[] _associatedData;

		public AesGcmTransformParameters(kjfng bCryptTransformParams, byte[] authTag, int preferredAuthTagSize, byte[] associatedData)
		{
			if (bCryptTransformParams == null)
			{
				throw new ArgumentNullException("bCryptTransformParams");
			}
			TransformParameters = bCryptTransformParams;
			PreferredAuthTagSize = preferredAuthTagSize;
			// Both arrays go through ByteArrayHelper.dyhcm; a null tag stays null, while a null
			// AAD becomes an empty array, so AssociatedData is never null.
			AuthTag = authTag == null ? null : ByteArrayHelper.dyhcm(authTag);
			AssociatedData = associatedData != null ? ByteArrayHelper.dyhcm(associatedData) : new byte[0]; // No information gain from a null AAD.
		}

		public kjfng TransformParameters
		{
			get
			{
				return _transformParameters;
			}
			private set
			{
				_transformParameters = value;
			}
		}

		public int PreferredAuthTagSize
		{
			get
			{
				return _preferredAuthTagSize;
			}
			private set
			{
				_preferredAuthTagSize = value;
			}
		}

		public byte[] AuthTag
		{
			get
			{
				return _authTag;
			}
			private set
			{
				_authTag = value;
			}
		}

		public byte[] AssociatedData
		{
			get
			{
				return _associatedData;
			}
			private set
			{
				_associatedData = value;
			}
		}

		public static implicit operator kjfng(AesGcmTransformParameters aesGcm)
		{
			return aesGcm.TransformParameters;
		}
	}
}
