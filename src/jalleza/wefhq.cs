/*
 * Builds and sends the server's TLS 1.3 handshake flight and advances the key schedule, starting
 * from a ClientHello already held in kvape. gotdz chains the steps in a fixed order: it picks the
 * hash, derives the early secret, checks the PSK binder, sends ServerHello, derives the handshake
 * secret, then sends EncryptedExtensions, an optional CertificateRequest, the Certificate and
 * Finished, and finally derives the master and application secrets. The fields fgzht and kjnwt
 * carry shared state between steps. GetHashService must run before the handshake and master secret
 * steps, and each handshake secret must be stored before the master secret reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace jalleza
{
	class wefhq : ksfhz
	{
		private const String BinderMismatchMessage = "CLient/Server Preshared Key binder value mismatch.";
		private readonly xildc binderEntries;
		private readonly ubyfr certificates;
		private readonly uoyvo hashProvider;
		private readonly fovwg keySchedule;
		private readonly xplqq keyPairGenerator;
		private readonly butbg randomGenerator;
		private readonly bhyfs finishedDataService;
		private readonly mcfqt connectionInfo;
		/// <summary>
		/// Rejects a null for each service argument before storing any of them. The base state is
		/// tagged xhpwh.axjfu.
		/// </summary>
		public wefhq(hppih handshakeConnectionStateFactory, tzkix messageSerializer, ksfhz previousState, butbg randomBytesGenerator, xplqq privatePublicKeyPairGenerator, fovwg keyScheduleService, uoyvo hashServiceProvider, ubyfr certificateService, bhyfs serverVerifyFinishedDataService, xildc binderEntryService, mcfqt tlsConnectionInfo)
			: base(handshakeConnectionStateFactory, messageSerializer, previousState, xhpwh.axjfu)
		{
			if (randomBytesGenerator == null)
			{
				throw new ArgumentNullException("randomBytesGenerator");
			}
			if (privatePublicKeyPairGenerator == null)
			{
				throw new ArgumentNullException("privatePublicKeyPairGenerator");
			}
			if (keyScheduleService == null)
			{
				throw new ArgumentNullException("keyScheduleService");
			}
			if (hashServiceProvider == null)
			{
				throw new ArgumentNullException("hashServiceProvider");
			}
			if (certificateService == null)
			{
				throw new ArgumentNullException("certificateService");
			}
			if (serverVerifyFinishedDataService == null)
			{
				throw new ArgumentNullException("serverVerifyFinishedDataService");
			}
			if (binderEntryService == null)
			{
				throw new ArgumentNullException("binderEntryService");
			}
			if (tlsConnectionInfo == null)
			{
				throw new ArgumentNullException("tlsConnectionInfo");
			}
			randomGenerator = randomBytesGenerator;
			keyPairGenerator = privatePublicKeyPairGenerator;
			keySchedule = keyScheduleService;
			hashProvider = hashServiceProvider;
			certificates = certificateService;
			finishedDataService = serverVerifyFinishedDataService;
			binderEntries = binderEntryService;
			connectionInfo = tlsConnectionInfo;
		}
		/// <summary>
		/// Every step runs on the result of the one before it. The anonymous objects carry the
		/// outgoing message list, the hash and the current secret forward, and steps whose result
		/// is not needed pass the carrier through unchanged.
		/// </summary>
		protected override skwur<vzbal> gotdz(vvose negotiation)
		{
			var started = rgntq.tvmil(xxarm(negotiation), message => new { messages = new List<mqlce>() });
			var withHash = rgntq.nijzc(started, x => GetHashService(negotiation.kmpif), (x, hash) => new { x.messages, hash });
			var withEarlySecret = rgntq.nijzc(withHash, x => ComputeEarlySecret(negotiation, x.hash), (x, earlySecret) => new { x.messages, x.hash, earlySecret });
			// The binder is checked before ServerHello is built, so a bad binder stops the flight
			// before anything is sent.
			var binderChecked = rgntq.nijzc(withEarlySecret, x => ValidatePskBinder(negotiation, x.earlySecret), (x, validated) => x);
			var helloSent = rgntq.nijzc(binderChecked, x => SendServerHello(negotiation, x.messages), (x, sent) => x);
			// This must follow SendServerHello, which stores the server key pair in the
			// negotiation that ComputeHandshakeSecret then reads.
			var withHandshakeSecret = rgntq.nijzc(helloSent, x => ComputeHandshakeSecret(negotiation, x.earlySecret), (x, handshakeSecret) => new { x.messages, x.hash, handshakeSecret });
			var extensionsSent = rgntq.nijzc(withHandshakeSecret, x => SendEncryptedExtensions(negotiation, x.messages, x.handshakeSecret), (x, sent) => x);
			var requestSent = rgntq.nijzc(extensionsSent, x => SendCertificateRequest(negotiation, x.messages, x.handshakeSecret), (x, sent) => x);
			var withCertificateChain = rgntq.nijzc(requestSent, x => SendCertificate(negotiation, x.messages, x.handshakeSecret, x.hash), (x, certificateChain) => new { x.messages, x.hash, x.handshakeSecret, certificateChain });
			// Finished is produced after the Certificate step, with the handshake secret and the
			// chosen hash.
			var finishedSent = rgntq.nijzc(withCertificateChain, x => jbuwx.dwnhb(x.messages, false, new Func<itsql, vshtg, HashingAlgorithmId, holxl<byte>>(finishedDataService.mxxxu), x.handshakeSecret, false, x.hash, this), (x, sent) => x);
			var chainStored = rgntq.nijzc(finishedSent, x => StoreCertificateChain(x.certificateChain), (x, stored) => x);
			var withMasterSecret = rgntq.nijzc(chainStored, x => ComputeMasterSecret(), (x, masterSecret) => new { x.messages, x.handshakeSecret, masterSecret });
			var applicationSecretComputed = rgntq.nijzc(withMasterSecret, x => ComputeApplicationSecret(x.handshakeSecret, x.masterSecret), (x, applicationSecret) => x);
			var infoUpdated = rgntq.nijzc(applicationSecretComputed, x => UpdateConnectionInfo(negotiation), (x, updated) => x);
			// The final result pairs the next state, tagged xhpwh.exncb, with every message queued
			// in order.
			var withNextState = rgntq.tvmil(infoUpdated, x => new { x.messages, nextState = idbww.vbcng(this, xhpwh.exncb, shbqa) });
			return rgntq.tvmil(withNextState, x => new vzbal(x.nextState, (ilkok<mqlce>)x.messages.ToArray()));
		}
		/// <summary>
		/// For a PSK handshake the chain is empty and nothing is stored. Otherwise the chain goes
		/// into zsecv, and connectionInfo.zuwpn is rebuilt from its existing xugff chain plus the
		/// stored chain.
		/// </summary>
		private skwur<vzkem> StoreCertificateChain(fgfsd<CertificateChain> certificateChain)
		{
			if (certificateChain.wvusl)
			{
				return (skwur<vzkem>)vzkem.aaxnw;
			}
			CertificateChain chain = certificateChain.iwipu();
			zsecv = (fgfsd<CertificateChain>)chain.kewor();
			mcfqt info = connectionInfo;
			fgfsd<hppll> current = connectionInfo.zuwpn;
			fgfsd<CertificateChain> firstChain = xbomz.rwulk(xbomz.kgfwv(current, (hppll value) => value.xugff));
			fgfsd<CertificateChain> storedChain = zsecv;
			info.zuwpn = (fgfsd<hppll>)new hppll(firstChain, xbomz.kgfwv(storedChain, (CertificateChain value) => value.kewor()));
			return (skwur<vzkem>)vzkem.aaxnw;
		}
		/// <summary>
		/// Copies the server name, the cipher built from uphxz, the group and the suite, and (only
		/// when a PSK was accepted) the PSK's cbnza into the connection info.
		/// </summary>
		private skwur<vzkem> UpdateConnectionInfo(vvose negotiation)
		{
			mcfqt info = connectionInfo;
			string serverName = negotiation.acziy;
			info.yphue = serverName;
			TlsCipher cipher = sfwow.oomsc(negotiation.uphxz, negotiation.oymkj, negotiation.xstcg);
			connectionInfo.ripfa = (fgfsd<TlsCipher>)cipher;
			if (negotiation.ileoz)
			{
				rfnyo psk = negotiation.jhwtx.iwipu();
				connectionInfo.leqea = psk.cbnza;
			}
			return (skwur<vzkem>)vzkem.aaxnw;
		}
		/// <summary>
		/// The result overwrites kjnwt, replacing the handshake secret stored there earlier.
		/// </summary>
		private skwur<jzczg> ComputeApplicationSecret(jzczg handshakeSecret, jzczg masterSecret)
		{
			jzczg secret = keySchedule.obgyf(handshakeSecret, masterSecret);
			kjnwt = (fgfsd<jzczg>)secret;
			return (skwur<jzczg>)secret;
		}
		/// <summary>
		/// Returns the list untouched when ubhai() is false, so no request is sent.
		/// </summary>
		private skwur<List<mqlce>> SendCertificateRequest(vvose negotiation, List<mqlce> messages, jzczg handshakeSecret)
		{
			if (!negotiation.ubhai())
			{
				return (skwur<List<mqlce>>)messages;
			}
			juoml extensions = juoml.vidrx();
			gwnlf settings = negotiation.vkgct.dqefa;
			extensions.tmips(new gujyw((noxfr)(ushort)13, settings.ropyv, (bqrsw)(byte)13));
			holxl<DistinguishedName> authorities = certificates.bpqpi(settings.pffgd);
			// The authorities extension is added only when certificates.bpqpi returns a non-empty
			// list.
			if (!authorities.ljzfm)
			{
				extensions.tmips(new iniky(authorities, (bqrsw)(byte)13));
			}
			wucnn request = new wucnn(holxl<byte>.oyfgx, (vaoeg)extensions);
			// Queued with the handshake secret, like EncryptedExtensions, unlike ServerHello.
			messages.Add(new mqlce(request, (fgfsd<jzczg>)handshakeSecret, false, false));
			return rgntq.nijzc(zuzio(request), sent => xxarm(request), (sent, recorded) => messages);
		}
		private skwur<List<mqlce>> SendEncryptedExtensions(vvose negotiation, List<mqlce> messages, jzczg handshakeSecret)
		{
			// With no server name the message carries the shared empty extension set; otherwise it
			// carries one extension holding that name.
			vaoeg extensions = string.IsNullOrEmpty(negotiation.acziy) ? juoml.gpjmv : CreateExtensions(new xexfo((ilkok<string>)negotiation.acziy, (bqrsw)(byte)8));
			drkai encryptedExtensions = new drkai(extensions);
			messages.Add(new mqlce(encryptedExtensions, (fgfsd<jzczg>)handshakeSecret, false, false));
			return rgntq.nijzc(zuzio(encryptedExtensions), sent => xxarm(encryptedExtensions), (sent, recorded) => messages);
		}
		private static vaoeg CreateExtensions(xexfo extension)
		{
			juoml extensions = juoml.vidrx();
			extensions.tmips(extension);
			return extensions;
		}
		private skwur<fgfsd<CertificateChain>> SendCertificate(vvose negotiation, List<mqlce> messages, jzczg handshakeSecret, wdfra hash)
		{
			// With an accepted PSK no certificate is sent, and the empty chain makes
			// StoreCertificateChain a no-op.
			if (negotiation.ileoz)
			{
				return (skwur<fgfsd<CertificateChain>>)nlaop.dwdzr<CertificateChain>();
			}
			return jbuwx.sspio(fgfsd<wucnn>.qpudl, negotiation.ukyvk, handshakeSecret, false, messages, certificates, hash, this, negotiation.mrjeq, negotiation.jaxhk, erbbf);
		}
		/// <summary>
		/// Stores the hash in fgzht, where ComputeHandshakeSecret and ComputeMasterSecret read it
		/// later.
		/// </summary>
		private skwur<wdfra> GetHashService(HashingAlgorithmId algorithm)
		{
			wdfra hash = hashProvider.rqntw(algorithm);
			fgzht = nlaop.qndnk<wdfra>(hash);
			return rgntq.ezabi<wdfra>(hash);
		}
		private skwur<jzczg> ComputeEarlySecret(vvose negotiation, wdfra hash)
		{
			// With a PSK, its key bytes feed the schedule. Without one, the value comes from
			// jcpbm.cgrik over hash.nvmok, so the early secret is still derived.
			vksfv presharedKey = negotiation.jhwtx.mrduh<vksfv>(psk => new vksfv(psk.cbnza.iwnom.rzzpo), () => new vksfv(jcpbm.cgrik(hash.nvmok)));
			return (skwur<jzczg>)keySchedule.vjmxa(gepoz, presharedKey, hash, negotiation.vkgct.dqefa.rpavw());
		}
		/// <summary>
		/// Runs only when a PSK was accepted. It recomputes the binder over the transcript with the
		/// truncated ClientHello, then compares it with the client's binder.
		/// </summary>
		private skwur<vzkem> ValidatePskBinder(vvose negotiation, jzczg earlySecret)
		{
			if (!negotiation.ileoz)
			{
				return (skwur<vzkem>)vzkem.aaxnw;
			}
			holxl<byte> transcript = ComputeTranscript(negotiation);
			qymbl expected = binderEntries.ewyeg((itsql)earlySecret.ffpim.eimil, transcript, negotiation.kmpif);
			qymbl received = negotiation.jhwtx.iwipu().pimus;
			// Lengths are compared first so the byte comparison never reads past the shorter
			// value. For example, a 32-byte expected binder against a 48-byte received one fails
			// without a byte comparison.
			if (received.nrmoo.enwcm != expected.nrmoo.enwcm || !ByteArrayHelper.tgxqp(expected.nrmoo.rbpmn(), 0, received.nrmoo.rbpmn(), 0, expected.nrmoo.enwcm))
			{
				return (skwur<vzkem>)zmviz.fmkis("ServerNegotiatedState/checkSupportedVersionExtension - tryValidatePskBinderCLient/Server Preshared Key binder value mismatch.");
			}
			return (skwur<vzkem>)vzkem.aaxnw;
		}
		/// <summary>
		/// Concatenates the bytes of each recorded message in order, starting from an empty array.
		/// With only the ClientHello recorded, the result is just its truncated bytes.
		/// </summary>
		private holxl<byte> ComputeTranscript(vvose negotiation)
		{
			pyipi clientHello = kvape.iwipu();
			holxl<byte> truncatedHello = clientHello.cnckq;
			return xydkc().Aggregate(holxl<byte>.oyfgx, (holxl<byte> transcript, scqns message) =>
			{
				// Only the client hello (handshake type 1) that is the stored hello is swapped for
				// its truncated form; every other recorded message contributes its own bytes.
				if ((byte)message.qtcjs.ydeyk == 1 && message.Equals((object)clientHello))
				{
					return byorp.vnmow<byte>(transcript, truncatedHello);
				}
				return byorp.vnmow<byte>(transcript, message.yfsbo);
			});
		}
		private skwur<jzczg> ComputeHandshakeSecret(vvose negotiation, jzczg earlySecret)
		{
			try
			{
				hbjdx group = negotiation.oymkj;
				fgfsd<jtnaw> keyShare = nlaop.dwdzr<jtnaw>();
				// A key share is built only when the negotiation holds one for the chosen group,
				// pairing the server key pair with the client's share. Otherwise the schedule gets
				// an empty key share.
				if (negotiation.rooge(group))
				{
					AsymmetricKeyAlgorithmId algorithm = moalu.xbgyq(group).dnlcf;
					fgfsd<AsymmetricKeyAlgorithm> keyPair = negotiation.zjxgs(group).jbaoa;
					llidg clientShare = negotiation.raysx.iwipu();
					keyShare = (fgfsd<jtnaw>)new jtnaw(algorithm, keyPair, clientShare.cnupz);
				}
				else
				{
					_ = negotiation.jhwtx.iwipu().jbyrp;
				}
				// The result is kept in kjnwt for ComputeMasterSecret.
				jzczg secret = keySchedule.tzphe(earlySecret, fgzht.iwipu(), keyShare, (hbjdx?)group, negotiation.xstcg);
				kjnwt = (fgfsd<jzczg>)secret;
				return (skwur<jzczg>)secret;
			}
			finally
			{
				// Runs even when derivation throws, so the early secret's resource is disposed on
				// every path, and it is not reused after this step.
				earlySecret.kxncr().Dispose();
			}
		}
		private skwur<List<mqlce>> SendServerHello(vvose negotiation, List<mqlce> messages)
		{
			// 32 random bytes is the size of the ServerHello random in TLS.
			holxl<byte> random = randomGenerator.nebnt(32);
			pyipi clientHello = kvape.iwipu();
			// In TLS, 772 is the supported_versions value for TLS 1.3. The 771 in the hello body
			// below is the fixed legacy version field.
			rpsrr versionExtension = new rpsrr((ilkok<qirzk>)(qirzk)(ushort)772, (bqrsw)(byte)2);
			juoml extensions = juoml.vidrx();
			extensions.tmips(versionExtension);
			// A fresh key pair is generated for a full handshake, or for a PSK when jbyrp.qesnf()
			// holds and the client sent a key share. The pair is stored in the negotiation for the
			// handshake secret step.
			if (!negotiation.ileoz || (negotiation.jhwtx.iwipu().jbyrp.qesnf() && negotiation.raysx.hzeyb))
			{
				qdkqq keyPair = keyPairGenerator.hovux(negotiation.oymkj);
				negotiation.fpgpx(keyPair);
				apanv keyShare = new apanv(new llidg(keyPair.lirze, keyPair.fncur), (bqrsw)(byte)2);
				extensions.Add(keyShare.qramj, keyShare);
			}
			if (negotiation.ileoz)
			{
				rfnyo psk = negotiation.jhwtx.iwipu();
				// Echoes the index of the PSK the server selected and keeps that PSK's cbnza in
				// iaqzm.
				hjtro pskExtension = new hjtro((ushort)psk.glwtc, (bqrsw)(byte)2);
				extensions.Add(pskExtension.qramj, pskExtension);
				iaqzm = (fgfsd<rhysd>)psk.cbnza;
			}
			// Echoes the client's xhxzp value and uses compression 0. It is queued with no secret,
			// unlike the messages that follow it.
			gqjyg serverHello = new gqjyg((qirzk)(ushort)771, random, clientHello.xhxzp, (ushort)negotiation.xstcg, (byte)0, (vaoeg)extensions);
			messages.Add(new mqlce(serverHello, fgfsd<jzczg>.qpudl, false, false));
			return rgntq.nijzc(zuzio(serverHello), sent => xxarm(serverHello), (sent, recorded) => messages);
		}
		private skwur<jzczg> ComputeMasterSecret()
		{
			// Derives the master secret only when both kjnwt and fgzht hold values. Otherwise it
			// returns the failure made by zmviz.pkrhh.
			fgfsd<jzczg> masterSecret = xbomz.kvstd<jzczg, wdfra, jzczg>(kjnwt, secret => fgzht, (secret, hash) => keySchedule.mtapd(secret, hash));
			return masterSecret.mrduh<skwur<jzczg>>(secret => rgntq.ezabi<jzczg>(secret), () => (skwur<jzczg>)zmviz.pkrhh(fgfsd<Exception>.qpudl));
		}
	}
}
