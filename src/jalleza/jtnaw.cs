/*
 * Holds an algorithm id, a private key wrapped in fgfsd and the matching public key bytes as one
 * pair. The getters for both keys call zrgsi, which raises once Dispose has run. The algorithm id
 * stays readable after disposal. Disposing the pair disposes the held private key.
 */
using System;
using Rebex.Security.Cryptography;

namespace jalleza {
	internal class jtnaw : IDisposable {
		public jtnaw(AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, fgfsd<AsymmetricKeyAlgorithm> privateKey, holxl<byte> publicKey) {
			// A publicKey whose ljzfm flag is set is rejected with ArgumentNullException.
			if (publicKey.ljzfm) {
				throw new ArgumentNullException("publicKey");
			}
			algorithmId = asymmetricKeyAlgorithmId;
			privateKeyAlgorithm = privateKey;
			publicKeyBytes = publicKey;
		    disposed = false;
		}

	    public AsymmetricKeyAlgorithmId eblfn => algorithmId;


        public fgfsd<AsymmetricKeyAlgorithm> bkfxp {
			get {
				zrgsi();
				return privateKeyAlgorithm;
			}
		}

		public holxl<byte> sowry {
			get {
				zrgsi();
				return publicKeyBytes;
			}
		}

		protected virtual void bpjaz(bool disposing) {
			if (disposing) {
			    // Of the two callbacks given to wtttx, the first disposes the held key and the
			    // second does nothing. The call runs before disposed is set, so the bkfxp getter
			    // still passes its check.
			    bkfxp.wtttx(static key => key.Dispose(), static () => { });
			}
		}

	    public void Dispose() {
		    if (disposed) {
		        return;
            }
		    bpjaz(true);
		    disposed = true;
	    }

	    protected virtual void zrgsi() {
		    if (disposed) {
			    yvseu.tzxpl(typeof(jtnaw));
		    }
	    }

	    private readonly AsymmetricKeyAlgorithmId algorithmId;

        [hzafr]
		private fgfsd<AsymmetricKeyAlgorithm> privateKeyAlgorithm;

        [hzafr]
		private holxl<byte> publicKeyBytes;

		
		private bool disposed;

    }
}
