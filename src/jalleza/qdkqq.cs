/*
 * Pairs a jtnaw key pair with the named group it belongs to, and owns the pair. znnsx and lirze
 * raise once this object is disposed. ddbnc, jbaoa and fncur read through keyPair directly: ddbnc
 * keeps working after disposal, while the other two then raise from jtnaw's own check.
 */
using Rebex.Security.Cryptography;
using System;

namespace jalleza {
	internal class qdkqq : IDisposable {
		public qdkqq(jtnaw privatePublicKeyPair, hbjdx namedGroup) {
		    keyPair = privatePublicKeyPair;
            group = namedGroup;
		    disposed = false;
		}

	    public jtnaw znnsx {
	        get {
	            thoka();
	            return keyPair;
	        }
	    }

	    public hbjdx lirze {
	        get {
	            thoka();
	            return group;
	        }
	    }

	    public AsymmetricKeyAlgorithmId ddbnc => keyPair.eblfn;


        public fgfsd<AsymmetricKeyAlgorithm> jbaoa => keyPair.bkfxp;


        public holxl<byte> fncur => keyPair.sowry;


        protected virtual void xrklu(bool disposing) {
		    if (disposing) {
		        // This runs before disposed is set, so the znnsx getter's check still passes.
		        znnsx.Dispose();
            }
		}

	    public void Dispose() {
		    if (disposed) {
			    return;
		    }
		    xrklu(true);
		    disposed = true;
	    }

	    protected virtual void thoka() {
		    if (disposed) {
			    yvseu.tzxpl(typeof(qdkqq));
		    }
	    }

	    private readonly jtnaw keyPair;

	    private readonly hbjdx group;


	    private bool disposed;
	}
}
