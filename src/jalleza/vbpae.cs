/*
 * Maps three TLS 1.3 cipher suites to their nonce, block, tag and key sizes, and to factory
 * delegates that build record encryptors and decryptors. Callers pass an xiosy or jajxj key, which
 * is checked and reduced to raw bytes. Overloads without parameters derive them from the tag and
 * block size tables. hysrc or kbbss then looks up the suite's factory and throws Tls13Exception if
 * the suite has none. GCM suites build their cipher through lbzev with the key and parameter
 * values, and ChaCha20-Poly1305 through wufsv or uoqgp with the key alone. Dispose empties the
 * factory tables, and most entry points call ciant first to report use after disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13;

namespace jalleza
{
	internal class vbpae : sedna, sahwz, mptav, IDisposable, hirot, puhkg, xebsp
	{
		private const string UnsupportedAeadMessage = "Unsupported AEAD in the CipherSuite: {0}";

		/// <summary>
		/// The tag size is 16 for all three suites. Reads go through ttsut, whose indexer throws
		/// KeyNotFoundException for an absent suite, like every size getter here.
		/// </summary>
		private readonly Dictionary<StandardCipherSuite, wylfr> tagSizes;

		/// <summary>
		/// The block size is 16 for all three suites; fcfgz reads it.
		/// </summary>
		private readonly Dictionary<StandardCipherSuite, wsivp> blockSizes;

		/// <summary>
		/// Decides which suites kbbss can build decryptors for; Dispose clears it.
		/// </summary>
		private readonly Dictionary<StandardCipherSuite, Func<StandardCipherSuite, holxl<byte>, lnmqt, uoflm>> decryptorFactories;

		/// <summary>
		/// Its keys form the supported-suite list that vimck and vjnkm read. hysrc fails for any
		/// suite not found here, including every suite once Dispose has cleared the table.
		/// </summary>
		private readonly Dictionary<StandardCipherSuite, Func<StandardCipherSuite, holxl<byte>, lnmqt, nuecu>> encryptorFactories;

		/// <summary>
		/// The nonce size is 12 for all three suites.
		/// </summary>
		private readonly Dictionary<StandardCipherSuite, gbnpc> ivSizes;

		/// <summary>
		/// 128 for the AES-128 suite and 256 for both the AES-256 and ChaCha20 suites.
		/// </summary>
		private readonly Dictionary<StandardCipherSuite, sajys> keySizes;

		private bool disposed;

		public vbpae()
		{
			gbnpc ivSize = new gbnpc(12);
			this.ivSizes = new Dictionary<StandardCipherSuite, gbnpc>
			{
				{
					StandardCipherSuite.TLS_AES_128_GCM_SHA256,
					ivSize
				},
				{
					StandardCipherSuite.TLS_AES_256_GCM_SHA384,
					ivSize
				},
				{
					StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
					new gbnpc(12)
				}
			};
			wsivp blockSize = new wsivp(16);
			this.blockSizes = new Dictionary<StandardCipherSuite, wsivp>
			{
				{
					StandardCipherSuite.TLS_AES_128_GCM_SHA256,
					blockSize
				},
				{
					StandardCipherSuite.TLS_AES_256_GCM_SHA384,
					blockSize
				},
				{
					StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
					new wsivp(16)
				}
			};
			wylfr tagSize = new wylfr(16);
			this.tagSizes = new Dictionary<StandardCipherSuite, wylfr>
			{
				{
					StandardCipherSuite.TLS_AES_128_GCM_SHA256,
					tagSize
				},
				{
					StandardCipherSuite.TLS_AES_256_GCM_SHA384,
					tagSize
				},
				{
					StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
					new wylfr(16)
				}
			};
			this.keySizes = new Dictionary<StandardCipherSuite, sajys>
			{
				{
					StandardCipherSuite.TLS_AES_128_GCM_SHA256,
					new sajys(128)
				},
				{
					StandardCipherSuite.TLS_AES_256_GCM_SHA384,
					new sajys(256)
				},
				{
					StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
					new sajys(256)
				}
			};
			this.encryptorFactories = new Dictionary<StandardCipherSuite, Func<StandardCipherSuite, holxl<byte>, lnmqt, nuecu>>
			{
				{
					StandardCipherSuite.TLS_AES_128_GCM_SHA256,
					new Func<StandardCipherSuite, holxl<byte>, lnmqt, nuecu>(vbpae.CreateGcmEncryptor)
				},
				{
					StandardCipherSuite.TLS_AES_256_GCM_SHA384,
					new Func<StandardCipherSuite, holxl<byte>, lnmqt, nuecu>(vbpae.CreateGcmEncryptor)
				},
				{
					StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
					new Func<StandardCipherSuite, holxl<byte>, lnmqt, nuecu>(vbpae.CreateChaChaEncryptor)
				}
			};
			this.decryptorFactories = new Dictionary<StandardCipherSuite, Func<StandardCipherSuite, holxl<byte>, lnmqt, uoflm>>
			{
				{
					StandardCipherSuite.TLS_AES_128_GCM_SHA256,
					new Func<StandardCipherSuite, holxl<byte>, lnmqt, uoflm>(vbpae.CreateGcmDecryptor)
				},
				{
					StandardCipherSuite.TLS_AES_256_GCM_SHA384,
					new Func<StandardCipherSuite, holxl<byte>, lnmqt, uoflm>(vbpae.CreateGcmDecryptor)
				},
				{
					StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
					new Func<StandardCipherSuite, holxl<byte>, lnmqt, uoflm>(vbpae.CreateChaChaDecryptor)
				}
			};
			this.disposed = false;
		}

		public virtual sajys nempo(StandardCipherSuite cipherSuite)
		{
			this.ciant();
			return this.keySizes[cipherSuite];
		}

		/// <summary>
		/// Checks only the encryptor table, though the decryptor table lists the same three suites.
		/// </summary>
		public virtual bool vimck(StandardCipherSuite cipherSuite)
		{
			this.ciant();
			return this.encryptorFactories.ContainsKey(cipherSuite);
		}

		public virtual gbnpc dbizb(StandardCipherSuite cipherSuite)
		{
			this.ciant();
			return this.ivSizes[cipherSuite];
		}

		public virtual wylfr ttsut(StandardCipherSuite cipherSuite)
		{
			this.ciant();
			return this.tagSizes[cipherSuite];
		}

		public virtual holxl<StandardCipherSuite> vjnkm()
		{
			this.ciant();
			// Copies the keys, so the caller gets a snapshot rather than a live view of the table.
			return this.encryptorFactories.Keys.ToArray<StandardCipherSuite>();
		}

		public virtual wsivp fcfgz(StandardCipherSuite cipherSuite)
		{
			this.ciant();
			return this.blockSizes[cipherSuite];
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.rlshp(true);
			this.disposed = true;
		}

		/// <summary>
		/// The overloads below differ by key type and returned interface. xiosy keys are checked by
		/// jjsfk and give oofih; jajxj keys are checked by jsfee and give dbirw. Encryptor
		/// overloads return a nuecu and decryptor overloads a uoflm, typed as the interface each
		/// signature names.
		/// </summary>
		public faggf qvknd(StandardCipherSuite cipherSuite, xiosy key, lnmqt parameters)
		{
			this.ciant();
			key.jjsfk();
			return this.hysrc(cipherSuite, key.oofih, parameters);
		}

		/// <summary>
		/// Without parameters, the key is checked and then kzflr derives the tag and block sizes
		/// from the tables.
		/// </summary>
		public faggf dahxv(StandardCipherSuite cipherSuite, xiosy key)
		{
			this.ciant();
			key.jjsfk();
			return this.kzflr(cipherSuite, key.oofih);
		}

		public nuecu qkbfr(StandardCipherSuite cipherSuite, xiosy key, lnmqt parameters)
		{
			this.ciant();
			key.jjsfk();
			return this.hysrc(cipherSuite, key.oofih, parameters);
		}

		public nuecu mawql(StandardCipherSuite cipherSuite, xiosy key)
		{
			this.ciant();
			key.jjsfk();
			return this.kzflr(cipherSuite, key.oofih);
		}

		public iufal hafgv(StandardCipherSuite cipherSuite, jajxj key, lnmqt parameters)
		{
			this.ciant();
			key.jsfee();
			return this.hysrc(cipherSuite, key.dbirw, parameters);
		}

		public iufal ohwcv(StandardCipherSuite cipherSuite, jajxj key)
		{
			this.ciant();
			key.jsfee();
			return this.kzflr(cipherSuite, key.dbirw);
		}

		public nuecu shinz(StandardCipherSuite cipherSuite, jajxj key, lnmqt parameters)
		{
			this.ciant();
			key.jsfee();
			return this.hysrc(cipherSuite, key.dbirw, parameters);
		}

		public nuecu ykoqt(StandardCipherSuite cipherSuite, jajxj key)
		{
			this.ciant();
			key.jsfee();
			return this.kzflr(cipherSuite, key.dbirw);
		}

		public dfadg vkudg(StandardCipherSuite cipherSuite, xiosy key, lnmqt parameters)
		{
			this.ciant();
			key.jjsfk();
			return this.kbbss(cipherSuite, key.oofih, parameters);
		}

		/// <summary>
		/// ciant is not called here; the disposal check happens inside lbyul, after jjsfk has
		/// already run.
		/// </summary>
		public dfadg bwkxy(StandardCipherSuite cipherSuite, xiosy key)
		{
			key.jjsfk();
			return this.lbyul(cipherSuite, key.oofih);
		}

		public uoflm cyeot(StandardCipherSuite cipherSuite, xiosy key, lnmqt parameters)
		{
			this.ciant();
			key.jjsfk();
			return this.kbbss(cipherSuite, key.oofih, parameters);
		}

		public uoflm ohmgt(StandardCipherSuite cipherSuite, xiosy key)
		{
			key.jjsfk();
			return this.lbyul(cipherSuite, key.oofih);
		}

		public jidev tejix(StandardCipherSuite cipherSuite, jajxj key, lnmqt parameters)
		{
			this.ciant();
			key.jsfee();
			return this.kbbss(cipherSuite, key.dbirw, parameters);
		}

		public jidev bdyyj(StandardCipherSuite cipherSuite, jajxj key)
		{
			this.ciant();
			key.jsfee();
			return this.lbyul(cipherSuite, key.dbirw);
		}

		public uoflm hnjoq(StandardCipherSuite cipherSuite, jajxj key, lnmqt parameters)
		{
			this.ciant();
			key.jsfee();
			return this.kbbss(cipherSuite, key.dbirw, parameters);
		}

		public uoflm xmgty(StandardCipherSuite cipherSuite, jajxj key)
		{
			this.ciant();
			key.jsfee();
			return this.lbyul(cipherSuite, key.dbirw);
		}

		/// <summary>
		/// Virtual, so a subclass can change the suite set or the ciphers; kzflr routes through it,
		/// so an override applies to both overload families.
		/// </summary>
		protected virtual nuecu hysrc(StandardCipherSuite cipherSuite, holxl<byte> key, lnmqt parameters)
		{
			Func<StandardCipherSuite, holxl<byte>, lnmqt, nuecu> func;
			if (!this.encryptorFactories.TryGetValue(cipherSuite, out func))
			{
				throw new Tls13Exception(apdrl.kmceu(UnsupportedAeadMessage, cipherSuite));
			}
			return func(cipherSuite, key, parameters);
		}

		/// <summary>
		/// Example: TLS_AES_128_GCM_SHA256 gives tag 16 and block 16. lnmqt(16,16) is passed to
		/// hysrc, which calls CreateGcmEncryptor and returns a nuecu wrapping the result of
		/// lbzev.mpkvd.
		/// </summary>
		protected nuecu kzflr(StandardCipherSuite cipherSuite, holxl<byte> key)
		{
			lnmqt parameters = this.GetAeadParameters(cipherSuite);
			return this.hysrc(cipherSuite, key, parameters);
		}

		protected virtual uoflm kbbss(StandardCipherSuite cipherSuite, holxl<byte> key, lnmqt parameters)
		{
			Func<StandardCipherSuite, holxl<byte>, lnmqt, uoflm> func;
			if (!this.decryptorFactories.TryGetValue(cipherSuite, out func))
			{
				throw new Tls13Exception(apdrl.kmceu(UnsupportedAeadMessage, cipherSuite));
			}
			return func(cipherSuite, key, parameters);
		}

		/// <summary>
		/// Unlike kzflr, this is virtual and checks disposal itself.
		/// </summary>
		protected virtual uoflm lbyul(StandardCipherSuite cipherSuite, holxl<byte> key)
		{
			this.ciant();
			lnmqt parameters = this.GetAeadParameters(cipherSuite);
			return this.kbbss(cipherSuite, key, parameters);
		}

		/// <summary>
		/// Only the factory tables are cleared. The size tables keep their entries, but the public
		/// getters call ciant before reading them.
		/// </summary>
		protected void rlshp(bool disposing)
		{
			if (disposing)
			{
				this.encryptorFactories.Clear();
				this.decryptorFactories.Clear();
			}
		}

		protected virtual void ciant()
		{
			if (this.disposed)
			{
				yvseu.tzxpl(base.GetType());
			}
		}

		/// <summary>
		/// Both sizes come through the public getters, so an unknown suite throws
		/// KeyNotFoundException here before hysrc could raise its Tls13Exception.
		/// </summary>
		private lnmqt GetAeadParameters(StandardCipherSuite cipherSuite)
		{
			wylfr tagSize = this.ttsut(cipherSuite);
			wsivp blockSize = this.fcfgz(cipherSuite);
			return new lnmqt(tagSize, blockSize);
		}

		private static uoflm CreateGcmDecryptor(StandardCipherSuite cipherSuite, holxl<byte> key, lnmqt parameters)
		{
			// The key is converted with rbpmn, and both lnmqt values are cast to int for lbzev.
			return new uoflm(lbzev.afpzb(key.rbpmn(), (int)parameters.fgwmw, (int)parameters.dgabd));
		}

		private static nuecu CreateGcmEncryptor(StandardCipherSuite cipherSuite, holxl<byte> key, lnmqt parameters)
		{
			return new nuecu(lbzev.mpkvd(key.rbpmn(), (int)parameters.fgwmw, (int)parameters.dgabd));
		}

		/// <summary>
		/// The parameters are ignored: both ChaCha20-Poly1305 factories build the cipher from the
		/// key bytes alone.
		/// </summary>
		private static nuecu CreateChaChaEncryptor(StandardCipherSuite cipherSuite, holxl<byte> key, lnmqt parameters)
		{
			return new nuecu(new wufsv(key.rbpmn()));
		}

		private static uoflm CreateChaChaDecryptor(StandardCipherSuite cipherSuite, holxl<byte> key, lnmqt parameters)
		{
			return new uoflm(new uoqgp(key.rbpmn()));
		}
	}
}
