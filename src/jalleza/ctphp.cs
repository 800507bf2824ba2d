/*
 * Maps five TLS 1.3 cipher suites to the hash each one uses and hands out hashing services for
 * them. The constructor fills two tables keyed by the same suites. One table holds factories that
 * build a new vtrah on every call, and the other holds the bare HashingAlgorithmId. Every public
 * member except Dispose first calls cevpz, which raises through yvseu.tzxpl once Dispose has run.
 */
using Rebex;
using Rebex.IO;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;
using System;
using System.Collections.Generic;
using static Rebex.Net.Tls13.StandardCipherSuite;

namespace jalleza {
	internal class ctphp : uoyvo {
		public ctphp() {
			// Each factory builds a fresh service per call, so callers never share hashing state.
			// The Sha384 suite maps to SHA384 and the other four map to SHA256.
			hashServices = new Dictionary<StandardCipherSuite, Func<wdfra>> {
				{
					Tls_Aes_128_Ccm_8_Sha256,
					() => CreateHashService(HashingAlgorithmId.SHA256)
				},
				{
					Tls_Aes_128_Ccm_Sha256,
					() => CreateHashService(HashingAlgorithmId.SHA256)
				},
				{
					Tls_Aes_128_Gcm_Sha256,
					() => CreateHashService(HashingAlgorithmId.SHA256)
				},
				{
					Tls_Aes_256_Gcm_Sha384,
					() => CreateHashService(HashingAlgorithmId.SHA384)
				},
				{
					Tls_Chacha20_Poly1305_Sha256,
					() => CreateHashService(HashingAlgorithmId.SHA256)
				}
			};
		    // This table must list the same suites as hashServices. ooyjn checks only
		    // hashServices, but yihhx indexes this table directly and throws KeyNotFoundException
		    // for any suite missing here.
		    hashAlgorithms = new Dictionary<StandardCipherSuite, HashingAlgorithmId> {
		        { Tls_Aes_128_Ccm_8_Sha256, HashingAlgorithmId.SHA256 },
		        { Tls_Aes_128_Ccm_Sha256, HashingAlgorithmId.SHA256 },
		        { Tls_Aes_128_Gcm_Sha256, HashingAlgorithmId.SHA256 },
		        { Tls_Aes_256_Gcm_Sha384, HashingAlgorithmId.SHA384 },
		        { Tls_Chacha20_Poly1305_Sha256, HashingAlgorithmId.SHA256 }
		    };
		    disposed = false;
		}

		public wdfra ydgnl(StandardCipherSuite cipherSuite) {
			cevpz();
			Func<wdfra> func;
			if (!hashServices.TryGetValue(cipherSuite, out func)) {
				// An unknown suite becomes a Tls13Exception whose message names that suite.
				throw new Tls13Exception(apdrl.kmceu(UnsupportedCipherSuiteMessage, cipherSuite));
			}
			return func();
		}

		public wdfra rqntw(HashingAlgorithmId algorithmId) {
			cevpz();
			// Builds the service straight from a hash id, skipping both cipher-suite tables.
			return new vtrah(algorithmId, new HashingAlgorithm(algorithmId));
		}

		public bool ooyjn(StandardCipherSuite cipherSuite) {
			cevpz();
			return hashServices.ContainsKey(cipherSuite);
		}

		public HashingAlgorithm yrrzm(HashingAlgorithmId algorithmId) {
			cevpz();
			return CreateHashAlgorithm(algorithmId);
		}

		public HashingAlgorithmId yihhx(StandardCipherSuite cipherSuite) {
			cevpz();
		    return hashAlgorithms[cipherSuite];

        }

	    public void Dispose() {
		    if (disposed) {
			    return;
		    }
		    qjjaz(true);
		    disposed = true;
	    }

	    /// <summary>
	    /// Only the factory table is cleared, and hashAlgorithms keeps its entries; the disposed
	    /// flag is what blocks later use.
	    /// </summary>
	    protected void qjjaz(bool disposing) {
		    if (disposing) {
			    hashServices.Clear();
		    }
	    }

	    protected virtual void cevpz() {
		    if (disposed) {
			    yvseu.tzxpl(GetType());
		    }
	    }

		private static wdfra CreateHashService(HashingAlgorithmId algorithmId) {
			var hashingAlgorithm = CreateHashAlgorithm(algorithmId);
			return new vtrah(algorithmId, hashingAlgorithm);
		}

		private static HashingAlgorithm CreateHashAlgorithm(HashingAlgorithmId algorithmId) {
			return new HashingAlgorithm(algorithmId);
		}


		private const string UnsupportedCipherSuiteMessage = "Could not create Hash service. Unsupported cipher suite {0}.";

		private readonly Dictionary<StandardCipherSuite, Func<wdfra>> hashServices;
	    readonly Dictionary<StandardCipherSuite, HashingAlgorithmId> hashAlgorithms;

        private bool disposed;
	}
}
