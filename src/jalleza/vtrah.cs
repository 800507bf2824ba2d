/*
 * Computes a running hash while keeping a copy of every byte fed to it. yciyt writes input both to
 * the MemoryStream and to the hash transform. fnzck computes the hash on its first read and caches
 * it. The next yciyt clears that cache and replays the stored bytes into a reset transform so
 * hashing can go on. zgsgr forks the state by copying the stored bytes into a new instance that
 * replays them.
 */
using Rebex;
using Rebex.IO;
using Rebex.Security.Cryptography;
using System;
using System.Diagnostics;
using System.IO;

namespace jalleza {
	internal sealed class vtrah : wdfra {

		static vtrah() {
			Func<HashingAlgorithmId, vshtg> func = ComputeEmptyHash;
			// The hash used for empty input comes from ComputeEmptyHash through gydql.ggean, and
			// both wpbpn and ComputeHash read it from here.
			emptyHashes = gydql.ggean<vshtg, HashingAlgorithmId>(func);
		}

		public vtrah(HashingAlgorithmId hashingAlgorithmId, HashingAlgorithm hashAlgorithm) {
			if (hashAlgorithm == null) {
				throw new ArgumentNullException("hashAlgorithm");
			}
			algorithmId = hashingAlgorithmId;
			algorithm = hashAlgorithm;
			data = new MemoryStream();
			transform = hashAlgorithm.CreateTransform();
		    disposed = false;
        }

		/// <summary>
		/// Called only from zgsgr. It rebuilds the transform state by replaying the copied bytes,
		/// so the fork and the original then hash independently.
		/// </summary>
		private vtrah(HashingAlgorithmId hashingAlgorithmId, MemoryStream currentData) {

		    algorithmId = hashingAlgorithmId;
            algorithm = new HashingAlgorithm(hashingAlgorithmId);
            data = currentData;
            transform = algorithm.CreateTransform();
            if (data.Length > 0) {
                // GetBuffer can return an array larger than the stream's contents, so only the
                // first Length bytes are processed.
                transform.Process(data.GetBuffer(), 0, (int)data.Length);
            }

            disposed = false;
        }

	    public void Dispose() {
		    if (disposed) {
			    return;
		    }
		    Dispose(true);
		    disposed = true;
	    }

	    public void yciyt(holxl<byte> input) {
	        // vuklv is read before the ljzfm check. An input with ljzfm set adds nothing and
	        // leaves any cached hash in place.
	        var bs = input.vuklv();
	        if (input.ljzfm) {
	            return;
	        }
	        // After fnzck has called GetHash, the transform is reset and fed the stored bytes
	        // again before new input is added. This avoids relying on the transform's state after
	        // GetHash.
	        if (cachedHash.jixhe) {

                cachedHash = default(vshtg);
                if (data.Length > 0) {
                    transform.Reset();
                    transform.Process(data.GetBuffer(), 0, (int)data.Length);
                }
            }

	        // Bytes go to both the stream and the transform, so the stream always holds the full
	        // input needed for replays and forks.
	        data.Write(bs.gaobb, bs.lcqmj, bs.enwcm);
	        transform.Process(bs.gaobb, bs.lcqmj, bs.enwcm);
	    }

	    public vshtg wpbpn => emptyHashes(nvmok);

	    public wdfra zgsgr() {
	        var copyStream = new MemoryStream();
	        // The saved position is restored so later writes to data still append at the end.
	        var position = data.Position;
	        data.Position = 0;
	        data.CopyTo(copyStream);
	        data.Position = position;

	        return new vtrah(nvmok, copyStream);
        }


	    public vshtg fnzck {
		    get {
			    if (!cachedHash.jixhe) {
				    ComputeHash();
			    }
			    return cachedHash;
		    }
	    }

		public HashingAlgorithmId nvmok => algorithmId;


	    public jatwy lslck => ksprz.zjjur(algorithm);

	    private void Dispose(bool disposing) {
		    if (disposing) {
			    data.Dispose();
			    transform.Dispose();
			    algorithm.Dispose();
		    }
	    }

		[Conditional("DEBUG")]
	    private void AssertNotDisposed() {
		    if (disposed) {
			    yvseu.tzxpl(GetType());
		    }
	    }

		private static vshtg ComputeEmptyHash(HashingAlgorithmId id) {
			using (var hashAlgorithm = new HashingAlgorithm(id)) {
				return new vshtg(hashAlgorithm.ComputeHash(yjvjr.jjgnk), id);
			}
		}

		private void ComputeHash() {
		    // With no stored bytes, the empty-input hash is returned instead of reading the
		    // transform. This happens, for example, before any yciyt call or when every input was
		    // skipped.
		    cachedHash = data.Length == 0 ? emptyHashes(algorithmId) : new vshtg(transform.GetHash(), nvmok);
		}

		

		private readonly HashingAlgorithmId algorithmId;


		private readonly IHashTransform transform;

	    private bool disposed;


		
		private vshtg cachedHash;

		private readonly HashingAlgorithm algorithm;

		private readonly MemoryStream data;

		private static readonly Func<HashingAlgorithmId, vshtg> emptyHashes;
	}
}
