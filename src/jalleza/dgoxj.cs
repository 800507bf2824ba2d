/*
 * Wraps an asymmetric key and derives shared key material from a peer's public key. yitdh picks
 * one of two paths by the key's algorithm. Keys other than Diffie-Hellman go through the library's
 * key material deriver. Diffie-Hellman keys compute the raw secret, size it to the group prime and
 * pass it to dejee.wyyxk. The instance owns the key and disposes it once.
 */
using Rebex.Security.Cryptography;
using System;

namespace jalleza {
	internal class dgoxj : nxvxc {
		public dgoxj(AsymmetricKeyAlgorithm asymmetricKeyAlgorithm, hbjdx namedGroup) {
			if (asymmetricKeyAlgorithm == null) {
				throw new ArgumentNullException("asymmetricKeyAlgorithm");
			}
			keyAlgorithm = asymmetricKeyAlgorithm;
			group = namedGroup;
		    disposed = false;
        }

	    public AsymmetricKeyAlgorithm rwbux {
	        get {
	            ThrowIfDisposed();
	            return keyAlgorithm;
	        }
	    }

	    public itsql yitdh(holxl<byte> otherPublicKey, KeyDerivationParameters keyDerivationParameters) {
	        ThrowIfDisposed();
	        // Every algorithm other than DiffieHellman, for example ECDH from a curve group, takes
	        // the generic deriver path.
	        if (rwbux.Algorithm != AsymmetricKeyAlgorithmId.DiffieHellman) {
	            return DeriveKeyMaterial(otherPublicKey, keyDerivationParameters);
	        }
	        return DeriveDiffieHellmanKeyMaterial(otherPublicKey, keyDerivationParameters);
        }

	    public void Dispose() {
		    if (disposed) {
			    return;
		    }
		    // The rwbux getter still passes its check here because disposed is set only after the
		    // key has been disposed.
		    if (rwbux != null) {
			    rwbux.Dispose();
		    }
		    disposed = true;
	    }

	    private itsql DeriveKeyMaterial(holxl<byte> otherPublicKey, KeyDerivationParameters keyDerivationParameters) {
			// The deriver is disposed as soon as the material has been produced.
			using (var keyMaterialDeriver = rwbux.GetKeyMaterialDeriver(otherPublicKey.rbpmn())) {
				return new itsql(keyMaterialDeriver.DeriveKeyMaterial(keyDerivationParameters));
			}
		}

		private itsql DeriveDiffieHellmanKeyMaterial(holxl<byte> otherPublicKey, KeyDerivationParameters keyDerivationParameters) {
			var parameters = jwqkm.dpiuv(group);
			var array = rwbux.sobpd(otherPublicKey.rbpmn());
			// The raw secret is brought to the byte length of the prime P taken from the group's
			// parameters.
			array = ByteArrayHelper.wxqfe(array, parameters.P.Length);
			// The HMAC key and the hash algorithm both come from keyDerivationParameters. The hash
			// also supplies the integer argument through jcpbm.zljpq.
			return new itsql(dejee.wyyxk(keyDerivationParameters.HmacKey, new vksfv(array), (int)jcpbm.zljpq(keyDerivationParameters.HashAlgorithm), keyDerivationParameters.HashAlgorithm));
		}

		private void ThrowIfDisposed() {
			if (disposed) {
				yvseu.tzxpl(GetType());
			}
		}

	    private readonly AsymmetricKeyAlgorithm keyAlgorithm;
		
		private readonly hbjdx group;

	    private bool disposed;
	}
}
