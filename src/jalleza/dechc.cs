/*
 * Builds the successive key schedules of a TLS 1.3 connection, each one a new jzczg (built through
 * iijbx) derived from the previous one. vjmxa starts from a pre-shared key and yields the
 * early-data schedule. ltqrx or tzphe take the first secret (pxhab) of that schedule and produce
 * handshake traffic secrets, and apgwv turns a HandshakeLimited result into a Handshake one. mtapd
 * derives the master secret and application traffic secrets, jvwzp adds the resumption master
 * secret, and abbwt, nhccn and rlznt rotate application traffic secrets. The steps that produce
 * traffic secrets end in CreateKeyScheduleResult, which turns them into keys, IVs, an encryptor
 * and a decryptor for the schedule's role.
 */
#region Using directives

using System;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Security.Cryptography;

#endregion

namespace jalleza
{
	/// <summary>
	/// Calculates the TLS 1.3 key schedules.
	/// </summary>
	internal sealed class dechc : fovwg, IDisposable
	{
		/// <summary>
		/// Supplies AEAD key and IV sizes per cipher suite. It is also passed as the provider that
		/// creates encryptors and decryptors in CreateKeyScheduleResult.
		/// </summary>
		private readonly sedna tlsAeadTransformProvider;

		/// <summary>
		/// Chooses the deriver that DeriveFromKeyShare uses to combine a key share with the derived
		/// secret.
		/// </summary>
		private readonly vmisg handShakeSecretDeriverProvider;

		/// <summary>
		/// Name handed to the key-share deriver as its key derivation function; the derived secret
		/// is the HMAC key.
		/// </summary>
		private const string HmacHashIdentifier = "HMAC";

		private bool isDisposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="dechc"/> class.
		/// </summary>
		/// <param name="handshakeSecretDeriverProvider">Derives the secret from the handshake secret and a label.</param>
		/// <param name="tlsAeadTransformProvider">The <see cref="sedna" /> implementation.</param>
		public dechc(vmisg handshakeSecretDeriverProvider, sedna tlsAeadTransformProvider)
		{
			if (handshakeSecretDeriverProvider == null)
			{
				throw new ArgumentNullException("handshakeSecretDeriverProvider");
			}
			if (tlsAeadTransformProvider == null)
			{
				throw new ArgumentNullException("tlsAeadTransformProvider");
			}
			this.handShakeSecretDeriverProvider = handshakeSecretDeriverProvider;
			this.tlsAeadTransformProvider = tlsAeadTransformProvider;
		}

		/// <summary>
		/// Computes the early-data schedule from a pre-shared key. The role must not be the default
		/// value, psk.qawaq must be true and hashService must be non-null. The result holds the
		/// early secret, client early traffic secret and export master secret, with no encryptor,
		/// decryptor or cipher suite yet.
		/// </summary>
		public jzczg vjmxa(aktmr role, vksfv psk, wdfra hashService, nqxuc sequenceNumbers = null)
		{
			if (role == default(aktmr))
			{
				throw new ArgumentException("role");
			}
			if (!psk.qawaq)
			{
				throw new ArgumentException("psk");
			}
			if (hashService == null)
			{
				throw new ArgumentNullException("hashService");
			}
			jatwy hashLength = hashService.lslck;
			jcajr salt = jcajr.cvzxh(hashService.nvmok);
			holxl<byte> pskBytes = psk.almkp;
			// When pskBytes.ljzfm holds, the cached hash-length zero block from jcpbm.cgrik
			// replaces the pre-shared key as input to the extraction below.
			vksfv inputKey = pskBytes.ljzfm ? new vksfv(jcpbm.cgrik(hashService.nvmok)) : psk;
			// The early secret is the extraction of inputKey with salt, sized to hashLength bytes.
			// Later stages read it back as secrets.pxhab.
			rbuyw earlySecret = new rbuyw(dejee.wyyxk((holxl<byte>)salt, inputKey, (int)hashLength, hashService.nvmok), hashLength);
			ubfsj clientEarlyTrafficSecret = new ubfsj(wftpl.kswbx((itsql)earlySecret, pbcmg.pytoa, hashService.fnzck, hashService.nvmok), hashLength);
			// Uses the same transcript value (fnzck) as the client early traffic secret, so the
			// two secrets are bound to the same transcript state.
			rfkle exportMasterSecret = new rfkle(wftpl.kswbx((itsql)earlySecret, pbcmg.mdbvm, hashService.fnzck, hashService.nvmok), hashLength);
			// The server traffic and resumption master slots stay default here.
			// CreateKeyScheduleResult later replaces the first three slots and jvwzp fills the
			// last one.
			dxcmz secrets = new dxcmz(earlySecret, clientEarlyTrafficSecret, default(bpapv), exportMasterSecret, default(tjixx));
			// Both encryptor and decryptor options are empty (qpudl) and the cipher suite is
			// default, because no traffic keys are built at this stage; sequenceNumbers may be
			// null.
			return new iijbx(role, KeyScheduleType.EarlyData, fgfsd<nuecu>.qpudl, fgfsd<uoflm>.qpudl, secrets, hashService.nvmok, default(StandardCipherSuite), sequenceNumbers).ghvid();
		}

		/// <summary>
		/// Adds the resumption master secret to the given <see cref="KeyScheduleType.Application"/> key schedule.
		/// </summary>
		/// <param name="lastKeyScheduleResult">The last <see cref="KeyScheduleType.Application"/> key schedule result.</param>
		/// <param name="hashService">The object that contains the handshake hash.</param>
		/// <returns>The newly calculated <see cref="KeyScheduleType.Application"/> key schedule.</returns>
		/// <exception cref="ArgumentException">The specified <paramref name="lastKeyScheduleResult">last key schedule result</paramref> is not an <see cref="KeyScheduleType.Application"/> key schedule.</exception>
		public jzczg jvwzp(jzczg lastKeyScheduleResult, wdfra hashService)
		{
			check_params(lastKeyScheduleResult, hashService);
			if (lastKeyScheduleResult.mzpzj != KeyScheduleType.Application)
			{
				throw new ArgumentException("lastKeyScheduleResult");
			}
			dxcmz secrets = lastKeyScheduleResult.ffpim;
			// In an Application schedule the first slot holds the master secret, because mtapd
			// passes masterSecret to CreateKeyScheduleResult, which stores it first. The
			// resumption secret is derived from it with label pbcmg.zitjl and the current
			// transcript value fnzck.
			tjixx resumptionMasterSecret = new tjixx(wftpl.kswbx((itsql)secrets.pxhab, pbcmg.zitjl, hashService.fnzck, hashService.nvmok), hashService.lslck);
			dxcmz destination = new dxcmz(secrets.pxhab, secrets.ooudb, secrets.jqjmb, secrets.eimil, resumptionMasterSecret);
			// Everything but the secrets is copied from the last schedule, so the existing
			// encryptor, decryptor, cipher suite and sequence numbers carry over unchanged.
			return new iijbx(lastKeyScheduleResult.dtixl, KeyScheduleType.Application, lastKeyScheduleResult.leygb, lastKeyScheduleResult.jryrm, destination, lastKeyScheduleResult.dtbzq, lastKeyScheduleResult.nspgl, lastKeyScheduleResult.blolu).ghvid();
		}

		/// <summary>
		/// Runs the same handshake derivation as tzphe but produces a HandshakeLimited schedule. In
		/// that schedule CreateKeyScheduleResult puts a client's encryptor or a non-client's
		/// decryptor in the pending slot instead of the active one, and apgwv later moves it to the
		/// active slot.
		/// </summary>
		public jzczg ltqrx(jzczg lastKeyScheduleResult, wdfra hashService, fgfsd<jtnaw> keyShare, hbjdx? preSharedKeyIdentityType, StandardCipherSuite cipherSuite)
		{
			return CalculateHandshakeSecrets(lastKeyScheduleResult, hashService, keyShare, preSharedKeyIdentityType, cipherSuite, KeyScheduleType.HandshakeLimited);
		}

		/// <summary>
		/// Produces a full Handshake schedule whose encryptor and decryptor are both active
		/// immediately.
		/// </summary>
		public jzczg tzphe(jzczg lastKeyScheduleResult, wdfra hashService, fgfsd<jtnaw> keyShare, hbjdx? preSharedKeyIdentityType, StandardCipherSuite cipherSuite)
		{
			return CalculateHandshakeSecrets(lastKeyScheduleResult, hashService, keyShare, preSharedKeyIdentityType, cipherSuite, KeyScheduleType.Handshake);
		}

		/// <summary>
		/// Combines a Handshake schedule and an Application schedule, both for role aktmr.eckpp,
		/// into a HandshakeWithAppSecretsEncryptor schedule. It encrypts with the application
		/// schedule's encryptor and decrypts with the handshake schedule's decryptor.
		/// </summary>
		public jzczg obgyf(jzczg handshakeSecrets, jzczg appSecrets)
		{
			if (handshakeSecrets == null)
			{
				throw new ArgumentNullException("handshakeSecrets");
			}
			if (appSecrets == null)
			{
				throw new ArgumentNullException("appSecrets");
			}
			if (handshakeSecrets.mzpzj != KeyScheduleType.Handshake || handshakeSecrets.dtixl != aktmr.eckpp)
			{
				throw new ArgumentException("handshakeSecrets");
			}
			if (appSecrets.mzpzj != KeyScheduleType.Application || appSecrets.dtixl != aktmr.eckpp)
			{
				throw new ArgumentException("appSecrets");
			}
			aktmr role = handshakeSecrets.dtixl;
			KeyScheduleType scheduleType = KeyScheduleType.HandshakeWithAppSecretsEncryptor;
			fgfsd<nuecu> encryptor = appSecrets.leygb;
			fgfsd<uoflm> decryptor = handshakeSecrets.jryrm;
			fgfsd<nuecu> pendingEncryptor = fgfsd<nuecu>.qpudl;
			fgfsd<uoflm> pendingDecryptor = fgfsd<uoflm>.qpudl;
			dxcmz secrets = handshakeSecrets.ffpim;
			// The whole application schedule is stored inside the result so that yeanj can return
			// it later.
			fgfsd<jzczg> appSecretsOption = (fgfsd<jzczg>)appSecrets;
			nqxuc sequenceNumbers = handshakeSecrets.blolu;
			// Sequence numbers continue from the handshake schedule. Only the second ddtjr
			// argument comes from the application schedule's znzko; the other two are null.
			ulong? clientSequenceNumber = appSecrets.blolu.znzko;
			iijbx result = new iijbx(role, scheduleType, encryptor, decryptor, pendingEncryptor, pendingDecryptor, secrets, handshakeSecrets.dtbzq, handshakeSecrets.nspgl, appSecretsOption, sequenceNumbers.ddtjr(default(ulong?), clientSequenceNumber, default(ulong?)));
			// Unlike the other builders, this result is not passed through ghvid; npxfi is called
			// on it before it is returned.
			result.npxfi();
			return result;
		}

		/// <summary>
		/// Calculates a <see cref="KeyScheduleType.Handshake"/> key schedule from the given last produced key schedule.
		/// </summary>
		/// <param name="lastKeyScheduleResult"><see cref="KeyScheduleType.HandshakeLimited"/> or <see cref="KeyScheduleType.Handshake"/> key schedule.</param>
		/// <returns>The newly calculated <see cref="KeyScheduleType.Handshake"/> key schedule.
		/// If the given key schedule is already a <see cref="KeyScheduleType.Handshake"/> key schedule, it is returned without any additional calculations.</returns>
		/// <exception cref="ArgumentException">The specified <paramref name="lastKeyScheduleResult"/> is not a <see cref="KeyScheduleType.HandshakeLimited"/> or <see cref="KeyScheduleType.Handshake"/> key schedule result.</exception>
		public jzczg apgwv(jzczg lastKeyScheduleResult)
		{
			if (lastKeyScheduleResult == null)
			{
				throw new ArgumentNullException("lastKeyScheduleResult");
			}
			if (lastKeyScheduleResult.mzpzj != KeyScheduleType.HandshakeLimited && lastKeyScheduleResult.mzpzj != KeyScheduleType.Handshake)
			{
				throw new ArgumentException("lastKeyScheduleResult");
			}
			if (lastKeyScheduleResult.mzpzj == KeyScheduleType.Handshake)
			{
				return lastKeyScheduleResult;
			}
			// A client takes its pending encryptor (nwztc) and keeps its active decryptor. Any
			// other role keeps its active encryptor and takes its pending decryptor (sbodp). This
			// matches which transform CreateKeyScheduleResult parked for HandshakeLimited.
			bool isClient = lastKeyScheduleResult.dtixl == aktmr.nlzsv;
			dxcmz secrets = lastKeyScheduleResult.ffpim;
			// The export master and resumption slots are reset to default, and the sequence
			// numbers pass through hqufv.
			return new iijbx(lastKeyScheduleResult.dtixl, KeyScheduleType.Handshake, isClient ? lastKeyScheduleResult.nwztc : lastKeyScheduleResult.leygb, isClient ? lastKeyScheduleResult.jryrm : lastKeyScheduleResult.sbodp, new dxcmz(secrets.pxhab, secrets.ooudb, secrets.jqjmb, default(rfkle), default(tjixx)), lastKeyScheduleResult.dtbzq, lastKeyScheduleResult.nspgl, lastKeyScheduleResult.blolu.hqufv()).ghvid();
		}

		/// <summary>
		/// Calculates an <see cref="KeyScheduleType.Application"/> key schedule from the given handshake key schedule.
		/// </summary>
		/// <param name="lastKeyScheduleResult">The handshake key schedule that holds the handshake secret.</param>
		/// <param name="hashService">The object that contains the handshake hash.</param>
		/// <returns>The newly calculated <see cref="KeyScheduleType.Application"/> key schedule.</returns>
		public jzczg mtapd(jzczg lastKeyScheduleResult, wdfra hashService)
		{
			check_params(lastKeyScheduleResult, hashService);
			// The derived secret comes from the handshake secret in the first slot. It then serves
			// as salt for extracting the master secret from the hash-length zero block.
			jcajr derivedSecret = DeriveDerivedSecret(lastKeyScheduleResult.ffpim.pxhab, hashService);
			rbuyw masterSecret = new rbuyw(dejee.wyyxk((holxl<byte>)derivedSecret, new vksfv(jcpbm.cgrik(hashService.nvmok)), (int)hashService.lslck, hashService.nvmok), hashService.lslck);
			// Client and server application traffic secrets use labels siakq and bqsci. The cipher
			// suite is carried over from the last schedule.
			return DeriveTrafficSecrets(lastKeyScheduleResult, KeyScheduleType.Application, hashService, lastKeyScheduleResult.nspgl, masterSecret, pbcmg.siakq, pbcmg.bqsci);
		}

		/// <summary>
		/// Rotates both application traffic secrets. Each new secret is derived from its own
		/// current one, and a new Application schedule is built around them with new keys,
		/// encryptor and decryptor. The master secret in the first slot is kept.
		/// </summary>
		public jzczg abbwt(jzczg lastKeyScheduleResult)
		{
			dxcmz secrets = lastKeyScheduleResult.ffpim;
			ubfsj clientTrafficSecret = DeriveNextClientTrafficSecret(secrets.ooudb, lastKeyScheduleResult.dtbzq);
			bpapv serverTrafficSecret = DeriveNextServerTrafficSecret(secrets.jqjmb, lastKeyScheduleResult.dtbzq);
			return CreateKeyScheduleResult(lastKeyScheduleResult, KeyScheduleType.Application, lastKeyScheduleResult.nspgl, secrets.pxhab, clientTrafficSecret, serverTrafficSecret);
		}

		/// <summary>
		/// Rotates only the client traffic secret. The result takes the encryptor and client secret
		/// from abbwt's output, keeps the old decryptor and server secret, and passes sequence
		/// numbers through vfxcw.
		/// </summary>
		public jzczg nhccn(jzczg lastKeyScheduleResult)
		{
			jzczg updated = abbwt(lastKeyScheduleResult);
			jzczg result = new iijbx(updated.dtixl, updated.mzpzj, updated.leygb, lastKeyScheduleResult.jryrm, fgfsd<nuecu>.qpudl, fgfsd<uoflm>.qpudl, new dxcmz(lastKeyScheduleResult.ffpim.pxhab, updated.ffpim.ooudb, lastKeyScheduleResult.ffpim.jqjmb, lastKeyScheduleResult.ffpim.eimil, lastKeyScheduleResult.ffpim.beujv), lastKeyScheduleResult.dtbzq, lastKeyScheduleResult.nspgl, (fgfsd<jzczg>)(jzczg)null, lastKeyScheduleResult.blolu.vfxcw()).ghvid();
			// ahnqt is called on the old schedule and npxfi on the updated one; rlznt calls the
			// same pair on the opposite schedules.
			lastKeyScheduleResult.ahnqt();
			updated.npxfi();
			return result;
		}

		/// <summary>
		/// Rotates only the server traffic secret. The result keeps the old encryptor and client
		/// secret, takes the decryptor and server secret from abbwt's output, and passes sequence
		/// numbers through xbvdj.
		/// </summary>
		public jzczg rlznt(jzczg lastKeyScheduleResult)
		{
			jzczg updated = abbwt(lastKeyScheduleResult);
			jzczg result = new iijbx(updated.dtixl, updated.mzpzj, lastKeyScheduleResult.leygb, updated.jryrm, fgfsd<nuecu>.qpudl, fgfsd<uoflm>.qpudl, new dxcmz(lastKeyScheduleResult.ffpim.pxhab, lastKeyScheduleResult.ffpim.ooudb, updated.ffpim.jqjmb, lastKeyScheduleResult.ffpim.eimil, lastKeyScheduleResult.ffpim.beujv), lastKeyScheduleResult.dtbzq, lastKeyScheduleResult.nspgl, (fgfsd<jzczg>)(jzczg)null, lastKeyScheduleResult.blolu.xbvdj()).ghvid();
			lastKeyScheduleResult.npxfi();
			updated.ahnqt();
			return result;
		}

		/// <summary>
		/// Returns the Application schedule stored by obgyf. It throws if the input is not
		/// HandshakeWithAppSecretsEncryptor, if its option has wvusl set, or if the stored schedule
		/// is not Application; iwipu is only reached once wvusl is false.
		/// </summary>
		public jzczg yeanj(jzczg handshakeSecretsWithAppSecretsEncryptor)
		{
			if (handshakeSecretsWithAppSecretsEncryptor == null)
			{
				throw new ArgumentNullException("handshakeSecretsWithAppSecretsEncryptor");
			}
			fgfsd<jzczg> appSecrets = handshakeSecretsWithAppSecretsEncryptor.mprgr;
			if (handshakeSecretsWithAppSecretsEncryptor.mzpzj != KeyScheduleType.HandshakeWithAppSecretsEncryptor || appSecrets.wvusl || appSecrets.iwipu().mzpzj != KeyScheduleType.Application)
			{
				throw new ArgumentException("handshakeSecretsWithAppSecretsEncryptor");
			}
			return appSecrets.iwipu();
		}

		public void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			isDisposed = true;
		}

		/// <summary>
		/// Derives the next secret from the current one with label yploz and context
		/// holxl&lt;byte&gt;.oyfgx, sized by jcpbm.zljpq; an algorithm with 32-byte output gives 32
		/// bytes. The server variant below does the same for bpapv.
		/// </summary>
		private static ubfsj DeriveNextClientTrafficSecret(ubfsj clientTrafficSecret, HashingAlgorithmId hashingAlgorithmId)
		{
			jatwy hashLength = jcpbm.zljpq(hashingAlgorithmId);
			return new ubfsj(wftpl.wbldt((itsql)clientTrafficSecret, pbcmg.yploz, new xdrah(holxl<byte>.oyfgx), (int)hashLength, hashingAlgorithmId), hashLength);
		}

		private static bpapv DeriveNextServerTrafficSecret(bpapv serverTrafficSecret, HashingAlgorithmId hashingAlgorithmId)
		{
			jatwy hashLength = jcpbm.zljpq(hashingAlgorithmId);
			return new bpapv(wftpl.wbldt((itsql)serverTrafficSecret, pbcmg.yploz, new xdrah(holxl<byte>.oyfgx), (int)hashLength, hashingAlgorithmId), hashLength);
		}

		private static void check_params(jzczg lastKeyScheduleResult, wdfra hashService)
		{
			if (lastKeyScheduleResult == null)
			{
				throw new ArgumentNullException("lastKeyScheduleResult");
			}
			if (hashService == null)
			{
				throw new ArgumentNullException("hashService");
			}
		}

		/// <summary>
		/// Derives both traffic secrets from one stage secret with different labels but the same
		/// transcript value fnzck, then hands them to CreateKeyScheduleResult. Both the handshake
		/// and the application stages use this path.
		/// </summary>
		private jzczg DeriveTrafficSecrets(jzczg lastKeyScheduleResult, KeyScheduleType scheduleType, wdfra hashService, StandardCipherSuite cipherSuite, rbuyw secret, eiseb clientLabel, eiseb serverLabel)
		{
			jatwy hashLength = hashService.lslck;
			ubfsj clientTrafficSecret = new ubfsj(wftpl.kswbx((itsql)secret, clientLabel, hashService.fnzck, hashService.nvmok), hashLength);
			bpapv serverTrafficSecret = new bpapv(wftpl.kswbx((itsql)secret, serverLabel, hashService.fnzck, hashService.nvmok), hashLength);
			return CreateKeyScheduleResult(lastKeyScheduleResult, scheduleType, cipherSuite, secret, clientTrafficSecret, serverTrafficSecret);
		}

		/// <summary>
		/// Turns two traffic secrets into keys and IVs and assigns directions by role. A client
		/// (aktmr.nlzsv) encrypts with client keys and decrypts with server keys; any other role
		/// does the reverse.
		/// </summary>
		private jzczg CreateKeyScheduleResult(jzczg lastKeyScheduleResult, KeyScheduleType scheduleType, StandardCipherSuite cipherSuite, rbuyw secret, ubfsj clientTrafficSecret, bpapv serverTrafficSecret)
		{
			// Key sizes come from nempo and IV sizes from dbizb, both looked up by cipher suite;
			// the hashing algorithm is taken from the last schedule.
			sajys aeadTransformInfo = tlsAeadTransformProvider.nempo(cipherSuite);
			HashingAlgorithmId hashingAlgorithmId = lastKeyScheduleResult.dtbzq;
			xiosy clientKey = CreateClientKey(clientTrafficSecret, aeadTransformInfo, hashingAlgorithmId);
			gbnpc aeadInfo = tlsAeadTransformProvider.dbizb(cipherSuite);
			dmszp clientIv = CreateClientIv(clientTrafficSecret, aeadInfo, hashingAlgorithmId);
			jajxj serverKey = CreateServerKey(serverTrafficSecret, aeadTransformInfo, hashingAlgorithmId);
			hdcnz serverIv = CreateServerIv(serverTrafficSecret, aeadInfo, hashingAlgorithmId);
			aktmr role = lastKeyScheduleResult.dtixl;
			bool isClient = role == aktmr.nlzsv;
			nuecu encryptor = isClient ? CreateClientEncryptor(tlsAeadTransformProvider, cipherSuite, clientKey, clientIv) : CreateServerEncryptor(tlsAeadTransformProvider, cipherSuite, serverKey, serverIv);
			uoflm decryptor = isClient ? CreateServerDecryptor(tlsAeadTransformProvider, cipherSuite, serverKey, serverIv) : CreateClientDecryptor(tlsAeadTransformProvider, cipherSuite, clientKey, clientIv);
			// Only for HandshakeLimited, a client's encryptor or a non-client's decryptor goes
			// into the pending slot and its active slot stays empty. For all other types both
			// transforms are active and both pending slots are empty.
			bool isEncryptorPending = isClient && scheduleType == KeyScheduleType.HandshakeLimited;
			bool isDecryptorPending = !isClient && scheduleType == KeyScheduleType.HandshakeLimited;
			// The new stage secret and traffic secrets replace the first three slots. The export
			// master and resumption slots are carried over from the last schedule.
			dxcmz secrets = lastKeyScheduleResult.ffpim;
			// Sequence numbers pass through ddtjr with zero for the first two values each time new
			// traffic keys are installed. The stored application-schedule option is left empty.
			return new iijbx(role, scheduleType, isEncryptorPending ? fgfsd<nuecu>.qpudl : nlaop.qndnk<nuecu>(encryptor), isDecryptorPending ? fgfsd<uoflm>.qpudl : nlaop.qndnk<uoflm>(decryptor), isEncryptorPending ? nlaop.qndnk<nuecu>(encryptor) : fgfsd<nuecu>.qpudl, isDecryptorPending ? nlaop.qndnk<uoflm>(decryptor) : fgfsd<uoflm>.qpudl, new dxcmz(secret, clientTrafficSecret, serverTrafficSecret, secrets.eimil, secrets.beujv), hashingAlgorithmId, cipherSuite, (fgfsd<jzczg>)(jzczg)null, lastKeyScheduleResult.blolu.ddtjr(0UL, 0UL, default(ulong?))).ghvid();
		}

		/// <summary>
		/// Each of the four builders below asks the provider for a transform keyed with one side's
		/// key, then installs that side's IV on it before returning it.
		/// </summary>
		private static uoflm CreateServerDecryptor(xebsp provider, StandardCipherSuite standardCipherSuite, jajxj serverKey, hdcnz serverIv)
		{
			uoflm uoflm = provider.xmgty(standardCipherSuite, serverKey);
			uoflm.jancl(serverIv);
			return uoflm;
		}

		private static uoflm CreateClientDecryptor(puhkg provider, StandardCipherSuite standardCipherSuite, xiosy clientKey, dmszp clientIv)
		{
			uoflm uoflm = provider.ohmgt(standardCipherSuite, clientKey);
			uoflm.ldzdc(clientIv);
			return uoflm;
		}

		private static nuecu CreateServerEncryptor(hirot provider, StandardCipherSuite standardCipherSuite, jajxj serverKey, hdcnz serverIv)
		{
			nuecu nuecu = provider.ykoqt(standardCipherSuite, serverKey);
			nuecu.llisv(serverIv);
			return nuecu;
		}

		private static nuecu CreateClientEncryptor(sahwz provider, StandardCipherSuite standardCipherSuite, xiosy clientKey, dmszp clientIv)
		{
			nuecu nuecu = provider.mawql(standardCipherSuite, clientKey);
			nuecu.jwesg(clientIv);
			return nuecu;
		}

		private static hdcnz CreateServerIv(bpapv destinationServerTrafficSecret, gbnpc aeadInfo, HashingAlgorithmId hashingAlgorithmId)
		{
			return new hdcnz(DeriveIv((itsql)destinationServerTrafficSecret, hashingAlgorithmId, aeadInfo), aeadInfo);
		}

		private static dmszp CreateClientIv(ubfsj destinationClientTrafficSecret, gbnpc aeadInfo, HashingAlgorithmId hashingAlgorithmId)
		{
			return new dmszp(DeriveIv((itsql)destinationClientTrafficSecret, hashingAlgorithmId, aeadInfo), aeadInfo);
		}

		private static jajxj CreateServerKey(bpapv destinationServerTrafficSecret, sajys aeadTransformInfo, HashingAlgorithmId hashingAlgorithmId)
		{
			return new jajxj(DeriveKey((itsql)destinationServerTrafficSecret, hashingAlgorithmId, aeadTransformInfo), aeadTransformInfo);
		}

		private xiosy CreateClientKey(ubfsj destinationClientTrafficSecret, sajys aeadTransformInfo, HashingAlgorithmId hashingAlgorithmId)
		{
			return new xiosy(DeriveKey((itsql)destinationClientTrafficSecret, hashingAlgorithmId, aeadTransformInfo), aeadTransformInfo);
		}

		/// <summary>
		/// The IV length is the int value of aeadInfo and the label is ogqnm. DeriveKey below uses
		/// label erusj and length owlfy with the same context.
		/// </summary>
		private static holxl<byte> DeriveIv(itsql trafficSecret, HashingAlgorithmId hashingAlgorithmId, gbnpc aeadInfo)
		{
			return (holxl<byte>)wftpl.wbldt(trafficSecret, pbcmg.ogqnm, new xdrah(holxl<byte>.oyfgx), (int)aeadInfo, hashingAlgorithmId);
		}

		private static holxl<byte> DeriveKey(itsql trafficSecret, HashingAlgorithmId hashingAlgorithmId, sajys aeadTransformInfo)
		{
			return (holxl<byte>)wftpl.wbldt(trafficSecret, pbcmg.erusj, new xdrah(holxl<byte>.oyfgx), aeadTransformInfo.owlfy, hashingAlgorithmId);
		}

		/// <summary>
		/// Derives the salt for the next extraction from a stage secret, using label gbmce and
		/// transcript value wpbpn rather than fnzck. It is used before both the handshake secret
		/// and the master secret.
		/// </summary>
		private static jcajr DeriveDerivedSecret(rbuyw earlySecret, wdfra hashService)
		{
			return new jcajr(wftpl.kswbx((itsql)earlySecret, pbcmg.gbmce, hashService.wpbpn, hashService.nvmok), hashService.lslck);
		}

		/// <summary>
		/// Extracts with the derived secret as salt and the hash-length zero block as input, the
		/// same way mtapd extracts the master secret.
		/// </summary>
		private static itsql ExtractWithoutKeyShare(wdfra hashService, jcajr derivedSecret)
		{
			return (itsql)dejee.wyyxk((holxl<byte>)derivedSecret, new vksfv(jcpbm.cgrik(hashService.nvmok)), (int)hashService.lslck, hashService.nvmok);
		}

		/// <summary>
		/// The deriver chosen by identity type and keyShare.bkfxp combines keyShare.sowry with the
		/// derived secret, which is passed as the HMAC key through rbpmn. The finally block
		/// disposes the deriver even when yitdh throws.
		/// </summary>
		private itsql DeriveFromKeyShare(wdfra hashService, jtnaw keyShare, hbjdx selectedPreSharedKeyIdentityType, jcajr derivedSecret)
		{
			nxvxc deriver = handShakeSecretDeriverProvider.jroqg(selectedPreSharedKeyIdentityType, keyShare.bkfxp);
			try
			{
				return deriver.yitdh(keyShare.sowry, new KeyDerivationParameters
				{
					HashAlgorithm = hashService.nvmok,
					HmacKey = derivedSecret.hnbko.rbpmn(),
					KeyDerivationFunction = HmacHashIdentifier
				});
			}
			finally
			{
				if (deriver != null)
				{
					deriver.Dispose();
				}
			}
		}

		/// <summary>
		/// With a key share, the handshake secret comes from DeriveFromKeyShare, which needs
		/// preSharedKeyIdentityType to have a value, or Value throws InvalidOperationException.
		/// Without one it is extracted from the zero block. The handshake traffic secrets then use
		/// labels lcjoy and owqfe.
		/// </summary>
		private jzczg CalculateHandshakeSecrets(jzczg lastKeyScheduleResult, wdfra hashService, fgfsd<jtnaw> keyShare, hbjdx? preSharedKeyIdentityType, StandardCipherSuite cipherSuite, KeyScheduleType scheduleType)
		{
			check_params(lastKeyScheduleResult, hashService);
			jcajr derivedSecret = DeriveDerivedSecret(lastKeyScheduleResult.ffpim.pxhab, hashService);
			itsql extracted = keyShare.hzeyb ? DeriveFromKeyShare(hashService, keyShare.iwipu(), preSharedKeyIdentityType.Value, derivedSecret) : ExtractWithoutKeyShare(hashService, derivedSecret);
			rbuyw handshakeSecret = new rbuyw((mtvvy)extracted, hashService.lslck);
			return DeriveTrafficSecrets(lastKeyScheduleResult, scheduleType, hashService, cipherSuite, handshakeSecret, pbcmg.lcjoy, pbcmg.owqfe);
		}
	}
}
