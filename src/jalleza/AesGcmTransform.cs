/*
 * Runs AES-GCM through a native cipher call chosen by the type parameter T0, and holds the nonce,
 * auth tag, associated data and a 16-byte MAC context between calls. Streaming uses uuxtq for
 * intermediate blocks and TransformFinal or xuiwy for the last one. Encrypt and Decrypt set the
 * nonce, tag and data for each call and finish in one step. Every path ends in TransformBlockCore
 * and ExecuteCipher, which wrap the buffers in ymvnc handles and fill a dnrse.tbwdw struct.
 * Direction comes from T0 alone, so Encrypt and Decrypt behave identically on one instance.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Threading;

namespace jalleza
{
	[SecuritySafeCritical]
	internal class AesGcmTransform<T0> : wljpp, lervk, phygv, IDisposable, jldfg, wlkpr, ugkft
		where T0 : struct, dnrse.gkgrz
	{
		private const string NotCompletedMessage = "Crypto transformation is not completed.";
		private const string UnexpectedTagSizeMessage = "Unexpected size of the AuthTag.";
		private readonly int _preferredTagSize;
		private holxl<byte> _authTag;
		private holxl<byte> _associatedData;
		private readonly int _tagSize;
		private byte[] _ivBuffer;
		private bool _inProgress;
		private byte[] _macContext;

		public AesGcmTransform(AesGcmTransformParameters bCryptAesGcmTransformParams)
			: base(bCryptAesGcmTransformParams)
		{
			if (bCryptAesGcmTransformParams == null)
			{
				throw new ArgumentNullException("bCryptAesGcmTransformParams");
			}
			_associatedData = (holxl<byte>)bCryptAesGcmTransformParams.AssociatedData;
			_tagSize = 16;
			_preferredTagSize = bCryptAesGcmTransformParams.PreferredAuthTagSize;
			// Order matters as the AuthTag check uses the preferred tag size.
			byte[] authTag = bCryptAesGcmTransformParams.AuthTag;
			_authTag = authTag != null ? (holxl<byte>)authTag : holxl<byte>.oyfgx;
			EnsureAuthTag();
			byte[] associatedData = bCryptAesGcmTransformParams.AssociatedData;
			_associatedData = associatedData != null ? (holxl<byte>)associatedData : holxl<byte>.oyfgx;
			// Both scratch buffers come from gqnpy<byte>.pmzir and go back to it in arigu; the IV
			// buffer is sized to InputBlockSize and passed to the native call.
			_macContext = gqnpy<byte>.pmzir.dxiti(_tagSize);
			_ivBuffer = gqnpy<byte>.pmzir.dxiti(InputBlockSize);
			ResetProgress();
		}

		public int TagSize
		{
			get
			{
				return _tagSize;
			}
		}

		public holxl<byte> AuthTag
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

		public holxl<byte> AssociatedData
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

		public void SetAuthTag(byte[] buffer, int offset, int count)
		{
			dzwip.yqzwb(buffer, offset, count);
			holxl<byte> authTag = fzfnn.afxsu<byte>(buffer, offset, count);
			// Only the count bytes at offset are kept; lengths from 1 to TagSize (16) pass, so a
			// 12-byte tag is accepted while 0 or 17 bytes throw.
			if (!IsValidTag(authTag))
			{
				throw new ArgumentException(UnexpectedTagSizeMessage, "buffer");
			}
			AuthTag = authTag;
		}

		public void SetNonce(byte[] rgbIV)
		{
			if (rgbIV == null)
			{
				throw new ArgumentNullException("rgbIV");
			}
			if (rgbIV.Length != 12)
			{
				throw new ArgumentException("IV must be exactly 12 bytes long.", "rgbIV");
            }
            // vwvqm is the nonce that ExecuteCipher hands to the native call.
            vwvqm = rgbIV;
		}

		public void SetAssociatedData(byte[] associatedData)
		{
			AssociatedData = (holxl<byte>)associatedData;
		}

		public int TransformFinal(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			if (output == null)
			{
				throw new ArgumentNullException("outputBuffer");
			}
			try
			{
				// Passing isFinal true clears the chaining flag in the auth info; the finally
				// block resets the in-progress mark even when the cipher throws.
				return TransformBlockCore(input, inputOffset, inputCount, output, outputOffset, true);
			}
			finally
			{
				// Reset for reuse.
				ResetProgress();
			}
		}

		public int Encrypt(holxl<byte> input, holxl<byte> output, holxl<byte> nonce, holxl<byte> authTag, holxl<byte> associatedData)
		{
			return TransformSegment(input, output, nonce, authTag, associatedData);
		}

		public int Decrypt(holxl<byte> input, holxl<byte> output, holxl<byte> nonce, holxl<byte> authTag, holxl<byte> associatedData)
		{
			return TransformSegment(input, output, nonce, authTag, associatedData);
		}

		public int GetTag(byte[] outputBuffer, int outputOffset)
		{
			if (outputBuffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (outputOffset < 0)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			// Copies at most the preferred tag size, trimmed to the room left: a 20-byte buffer at
			// offset 8 with a preferred size of 16 gets 12 bytes.
			int amountToCopy = Math.Min(outputBuffer.Length - outputOffset, _preferredTagSize);
			AuthTag.mkxpz(fzfnn.afxsu<byte>(outputBuffer, outputOffset, amountToCopy));

			return amountToCopy;
		}

		protected override int uuxtq(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			// Intermediate blocks pass isFinal false, which sets fhdxf to 1 in the auth info.
			return TransformBlockCore(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, false);
		}

		protected override byte[] xuiwy(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			// The output is sized to the input, and the final transform writes it from offset 0.
			byte[] outputBuffer = new byte[inputCount];
			TransformFinal(inputBuffer, inputOffset, inputCount, outputBuffer, 0);
            return outputBuffer;
        }

		protected void ResetProgress()
		{
            _inProgress = false;
		}

		protected void MarkInProgress()
		{
            _inProgress = true;
		}

		protected bool IsInProgress()
		{
			return _inProgress;
		}

		protected override void arigu(bool disposing)
		{
			if (disposing)
			{
				byte[] ivBuffer = _ivBuffer;
				if (ivBuffer != null)
				{
					// The swap to null succeeds only for the caller still holding the same
					// reference, so a second dispose finds null and releases nothing twice.
					if ((ivBuffer = Interlocked.CompareExchange(ref _ivBuffer, null, ivBuffer)) != null)
					{
						byorp.teckz<byte>(fzfnn.sxgrv<byte>(ivBuffer));
						gqnpy<byte>.pmzir.lhdrt(ivBuffer, false);
					}
				}
				byte[] macContext = _macContext;
				if (macContext != null)
				{
					if ((macContext = Interlocked.CompareExchange(ref _macContext, null, macContext)) != null)
					{
						byorp.teckz<byte>(fzfnn.sxgrv<byte>(macContext));
						gqnpy<byte>.pmzir.lhdrt(macContext, false);
					}
				}
			}
			base.arigu(disposing);
		}

		private int TransformSegment(holxl<byte> input, holxl<byte> output, holxl<byte> nonce, holxl<byte> authTag, holxl<byte> associatedData)
		{
			// The nonce, tag and data replace the instance state and stay in place after the call.
			byte[] nonceSet = nonce.rbpmn();
			vwvqm = nonceSet;

			_authTag = authTag;
			_associatedData = associatedData;

			int writtenBytes = TransformBlockCore(input.gaobb, input.lcqmj, input.kgqrq, output.gaobb, output.lcqmj, true);
			ResetProgress();
			return writtenBytes;
		}

		private int TransformBlockCore(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, bool isFinal)
		{
			holxl<byte> inputSegment = fzfnn.afxsu<byte>(input, inputOffset, inputCount);
			// ozudk may return a segment over a different array than output; in that case the
			// bytes are copied back to output at outputOffset.
			holxl<byte> outputSegment = ozudk(input, inputOffset, inputCount, output, outputOffset);
			byte[] target = outputSegment.gaobb;
			int writtenBytes = ExecuteCipher(inputSegment, outputSegment, isFinal);
			if (target != output)
			{
				Array.Copy(target, 0, output, outputOffset, inputCount);
			}
			return writtenBytes;
		}

		private int ExecuteCipher(holxl<byte> input, holxl<byte> output, bool isFinal)
		{
			MarkInProgress();
			int result = 0;
			ymvnc inputHandle = (ymvnc)input;
			ymvnc outputHandle = (ymvnc)output;
			ymvnc nonceHandle = new ymvnc(vwvqm);
			ymvnc authTagHandle = (ymvnc)_authTag;
			ymvnc associatedDataHandle = (ymvnc)_associatedData;
			ymvnc macContextHandle = new ymvnc(_macContext);
			try
			{
				dnrse.tbwdw authInfo = new dnrse.tbwdw
				{
					hispm = dnrse.tbwdw.fpnbu,
					ticgp = 1,
					sgaom = nonceHandle.nmybs(),
					dyzvi = vwvqm.Length,
					fzojw = associatedDataHandle.nmybs(),
					dfmky = _associatedData.kgqrq,
					vrtyv = authTagHandle.nmybs(),
					kxcwm = _authTag.kgqrq,
					cjeaz = macContextHandle.nmybs(),
					thbqa = _macContext.Length,
					fhdxf = !isFinal ? 1 : 0
				};
				T0 cipher = default(T0);
				// T0 is a struct, so default(T0) selects the native entry point without
				// allocation; the status it returns goes to dnrse.fkjzp.
				dnrse.fkjzp(cipher.ufqcm(jcoyf, inputHandle.nmybs(), input.kgqrq, ref authInfo, _ivBuffer, InputBlockSize,
                    outputHandle.nmybs(), output.kgqrq, out result, 0u));
			}
			finally
			{
				// The handles are released even when the native call or its status check throws.
				inputHandle.pqezg();
				outputHandle.pqezg();
				nonceHandle.pqezg();
				authTagHandle.pqezg();
				associatedDataHandle.pqezg();
				macContextHandle.pqezg();
			}

            return result;
		}

		private void EnsureAuthTag()
		{
			// When sllqe equals 2, the tag is left as passed, even if it is empty; otherwise an
			// invalid tag becomes a zeroed array of the preferred size.
			if ((int)sllqe == 2)
			{
				return;
			}
			if (IsValidTag(_authTag))
			{
				return;
			}
			_authTag = (holxl<byte>)new byte[_preferredTagSize];
        }

        private bool IsValidTag(holxl<byte> buffer)
		{
			return (buffer.enwcm > 0) && (buffer.enwcm <= TagSize);
		}

        [Conditional("DEBUG")]
		private void AssertCompleted()
		{
			if (IsInProgress())
			{
				throw new InvalidOperationException(NotCompletedMessage);
			}
		}
	}
}
