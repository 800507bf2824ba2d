/*
 * Processes the server Finished message on the client side of a TLS 1.3 handshake, as a chain of
 * result-returning steps joined by rgntq.nijzc and rgntq.tvmil. It first checks the server verify
 * data against the HandshakeLimited secrets and records it in the shared mcfqt connection info.
 * Next it handles any early-data indication and moves the key schedule from limited to full
 * handshake keys. It then validates the certificate chain, runs the step that uses the client
 * verify-data function, and switches to application keys. The base-class fields kjnwt, ffsow and
 * zsecv are updated along the way, so the order of steps matters.
 */
namespace jalleza {
	using Rebex;
	using Rebex.Security.Certificates;
	using System;
	using System.Collections.Generic;

	internal class vzdaa: ksfhz {
		/// <summary>
		/// Appended to a state-specific prefix when the server's verify data does not match.
		/// </summary>
		private const string BadVerifyDataMessage = "Bad server FinishedMessage.VerifyData.";
		private readonly ckyoy verifyDataService;
		private readonly nquso certService;
		private readonly fovwg keySchedule;
		private readonly mcfqt connectionInfo;

		/// <summary>
		/// xhpwh.uehja is passed to the base constructor along with the factory, serializer and
		/// previous state.
		/// </summary>
		public vzdaa (hppih handshakeConnectionStateFactory, ksfhz previousState, tzkix handshakeSerializer, fovwg keyScheduleService, ckyoy clientVerifyFinishedDataService, nquso certificateService, mcfqt tlsConnectionInfo): base (handshakeConnectionStateFactory, handshakeSerializer, previousState, xhpwh.uehja) {
			if (clientVerifyFinishedDataService == null) {
				throw new ArgumentNullException ("clientVerifyFinishedDataService");
			}
			if (certificateService == null) {
				throw new ArgumentNullException ("certificateService");
			}
			if (tlsConnectionInfo == null) {
				throw new ArgumentNullException ("tlsConnectionInfo");
			}
			keySchedule = keyScheduleService;
			verifyDataService = clientVerifyFinishedDataService;
			certService = certificateService;
			connectionInfo = tlsConnectionInfo;
		}

		/// <summary>
		/// The anonymous objects thread the flag, the mqlce entry list, certificates, secrets,
		/// traffic keys and the validated chain through later steps. Each step only adds to or
		/// passes on that state.
		/// </summary>
		protected override skwur<vzbal> vcbcf (fsdva p0) {
			var serverFinished = p0;
			// Verification runs before the verify data is stored, so a mismatching value is not
			// written to connectionInfo.
			var verified = rgntq.nijzc (igjka (), flag => CheckServerFinished (serverFinished), (flag, unused) => flag);
			var stored = rgntq.nijzc (verified, flag => StoreServerVerifyData (serverFinished), (flag, unused) => flag);
			var withEntries = rgntq.tvmil (stored, flag => new { Flag = flag, Entries = new List<mqlce> () });
			var received = rgntq.nijzc (withEntries, s => xxarm (serverFinished), (s, message) => s);
			// The early-data indication is read before SwitchToLimitedHandshakeKeys runs, because
			// AppendEarlyDataEntry still needs the EarlyData key schedule.
			var withEarlyData = rgntq.nijzc (received, s => GetEarlyDataIndication (), (s, earlyData) => new { s.Flag, s.Entries, EarlyData = earlyData });
			var queued = rgntq.nijzc (withEarlyData, s => AppendEarlyDataEntry (s.Entries, s.EarlyData, s.Flag), (s, entries) => s);
			var limited = rgntq.nijzc (queued, s => SwitchToLimitedHandshakeKeys (), (s, unused) => s);
			var withCertificates = rgntq.tvmil (limited, s => new { s.Flag, s.Entries, Certificates = quywv<wucnn> (bqrsw.pvefz) });
			// Handshake secrets are fetched only after kjnwt has been replaced with the
			// limited-key result.
			var withSecrets = rgntq.tvmil (withCertificates, s => new { s.Flag, s.Entries, s.Certificates, Secrets = lfhhf (Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType.Handshake).iwipu () });
			var derived = rgntq.nijzc (withSecrets, s => DeriveHandshakeKeys (), (s, unused) => s);
			var withTrafficKeys = rgntq.tvmil (derived, s => new { s.Flag, s.Entries, s.Certificates, s.Secrets, TrafficKeys = fgzht.iwipu () });
			// The chain returned by validation is kept, and it is stored only after the
			// verify-data step that follows.
			var validated = rgntq.nijzc (withTrafficKeys, s => jbuwx.sspio (s.Certificates, holxl<CertificateChain>.oyfgx, s.Secrets, s.Flag, s.Entries, certService, s.TrafficKeys, this, (holxl<oklsv>)vrqfq.npgbi, (holxl<oklsv>)vrqfq.npgbi, erbbf), (s, chain) => new { s.Flag, s.Entries, s.Secrets, s.TrafficKeys, Chain = chain });
			var finished = rgntq.nijzc (validated, s => jbuwx.dwnhb (s.Entries, s.Flag, new Func<itsql, vshtg, Rebex.Security.Cryptography.HashingAlgorithmId, holxl<byte>> (verifyDataService.yxatf), s.Secrets, true, s.TrafficKeys, this), (s, entries) => s);
			var withChain = rgntq.nijzc (finished, s => StoreServerCertificateChain (s.Chain), (s, unused) => s);
			var applicationKeys = rgntq.nijzc (withChain, s => DeriveApplicationKeys (), (s, unused) => s);
			var ensured = rgntq.nijzc (applicationKeys, s => EnsureCertificateChain (), (s, unused) => s);
			var completed = rgntq.nijzc (ensured, s => ejxtl (), (s, done) => s);
			// The next state is built with xhpwh.vvjes. The collected entries go out as an array
			// with it.
			var withNextState = rgntq.tvmil (completed, s => new { s.Entries, NextState = idbww.vbcng (this, xhpwh.vvjes, shbqa) });
			return rgntq.tvmil (withNextState, s => new vzbal (s.NextState, (ilkok<mqlce>)s.Entries.ToArray ()));
		}

		private skwur<vzkem> StoreServerVerifyData (fsdva serverFinished) {
			// Stores a copy (xpgwk) of the server verify data, not the message's own object.
			connectionInfo.talue = (holxl<byte>)serverFinished.szqhs.xpgwk ();
			return (skwur<vzkem>)vzkem.aaxnw;
		}

		/// <summary>
		/// An empty chain (wvusl) leaves ffsow and zuwpn untouched.
		/// </summary>
		private skwur<vzkem> StoreServerCertificateChain (fgfsd<CertificateChain> chain) {
			if (chain.wvusl) {
				return (skwur<vzkem>)vzkem.aaxnw;
			}
			var value = chain.iwipu ();
			ffsow = (fgfsd<CertificateChain>)value.kewor ();
			// The new hppll carries over the lpgka part of the current zuwpn, so only the other
			// part takes the server chain copy.
			connectionInfo.zuwpn = (fgfsd<hppll>)new hppll (xbomz.kgfwv<CertificateChain, CertificateChain> (ffsow, c => c.kewor ()), xbomz.rwulk<CertificateChain> (xbomz.kgfwv<hppll, fgfsd<CertificateChain>> (connectionInfo.zuwpn, pair => pair.lpgka)));
			return (skwur<vzkem>)vzkem.aaxnw;
		}

		private skwur<vzkem> DeriveApplicationKeys () {
			// kvstd combines kjnwt with fgzht through CombineApplicationKeys, which calls
			// keySchedule.jvwzp.
			kjnwt = xbomz.kvstd<jzczg, wdfra, jzczg> (kjnwt, new tuajj<jzczg, fgfsd<wdfra>> (GetKeysForApplication), new Func<jzczg, wdfra, jzczg> (CombineApplicationKeys));
			return (skwur<vzkem>)vzkem.aaxnw;
		}

		private skwur<vzkem> EnsureCertificateChain () {
			// If zsecv already has a value (hzeyb), this step changes nothing.
			if (zsecv.hzeyb) {
				return (skwur<vzkem>)vzkem.aaxnw;
			}
			// The chain is taken from iaqzm via txffa.lpgka.
			var chain = xbomz.kvstd<rhysd, CertificateChain, CertificateChain> (iaqzm, t => t.txffa.lpgka, (t, c) => c);
			zsecv = xbomz.kgfwv<CertificateChain, CertificateChain> (chain, c => c.kewor ());
			// A copy of zsecv goes into the pair, while the existing xugff part is kept.
			connectionInfo.zuwpn = (fgfsd<hppll>)new hppll (xbomz.rwulk<CertificateChain> (xbomz.kgfwv<hppll, fgfsd<CertificateChain>> (connectionInfo.zuwpn, pair => pair.xugff)), xbomz.kgfwv<CertificateChain, CertificateChain> (zsecv, c => c.kewor ()));
			return (skwur<vzkem>)vzkem.aaxnw;
		}

		private skwur<vzkem> SwitchToLimitedHandshakeKeys () {
			var limitedKeys = lfhhf (Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType.HandshakeLimited);
			var current = limitedKeys.iwipu ();
			// keySchedule.apgwv produces the new kjnwt from the current HandshakeLimited keys.
			var updated = keySchedule.apgwv (current);
			kjnwt = (fgfsd<jzczg>)updated;
			return (skwur<vzkem>)vzkem.aaxnw;
		}

		private skwur<vzkem> CheckServerFinished (fsdva serverFinished) {
			var verifyData = serverFinished.szqhs;
			var trafficKeys = fgzht.iwipu ();
			var hash = trafficKeys.fnzck;
			var secrets = dhbhp (Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType.HandshakeLimited).iwipu ();
			// The check uses the HandshakeLimited secret, the traffic-key hash, the received
			// verify data and nvmok. A false result becomes an error result, not an exception.
			if (verifyDataService.vordy ((itsql)secrets.ffpim.jqjmb, hash, verifyData, trafficKeys.nvmok)) {
				return (skwur<vzkem>)vzkem.aaxnw;
			}
			return (skwur<vzkem>)zmviz.imlvk ("ClientWaitForFinishedState/checkServerFinished - " + BadVerifyDataMessage);
		}

		private skwur<vzkem> DeriveHandshakeKeys () {
			kjnwt = xbomz.kvstd<jzczg, wdfra, jzczg> (kjnwt, new tuajj<jzczg, fgfsd<wdfra>> (GetKeysForHandshake), new Func<jzczg, wdfra, jzczg> (CombineHandshakeKeys));
			return (skwur<vzkem>)vzkem.aaxnw;
		}

		private skwur<List<mqlce>> AppendEarlyDataEntry (List<mqlce> entries, fgfsd<jdvzd> earlyData, bool flag) {
			var earlyDataKeys = lfhhf (Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType.EarlyData).iwipu ();
			// With no early-data indication, the EarlyData keys taken by kxncr are disposed and
			// the list is returned unchanged.
			if (earlyData.wvusl) {
				earlyDataKeys.kxncr ().Dispose ();
				return (skwur<List<mqlce>>)entries;
			}
			var marker = new bfhtk ();
			// The entry pairs a new bfhtk marker with the EarlyData keys. It passes true and the
			// handshake flag.
			var entry = new mqlce (marker, (fgfsd<jzczg>)earlyDataKeys, true, flag);
			entries.Add (entry);
			// The message built by zuzio from the marker goes to xxarm, and then the same list is
			// returned.
			return rgntq.nijzc<scqns, scqns, List<mqlce>> (zuzio (marker), message => xxarm (message), (message, sent) => entries);
		}

		private skwur<fgfsd<jdvzd>> GetEarlyDataIndication () {
			var extensions = quywv<drkai> (bqrsw.gorbu);
			// Looks up the noxfr.pchll extension among the bqrsw.gorbu extensions. If none is
			// present, nlaop.dwdzr is returned.
			var extension = extensions.iwipu ().rckuo (noxfr.pchll);
			return (skwur<fgfsd<jdvzd>>)(extension.hzeyb ? (fgfsd<jdvzd>)extension.iwipu ().vipvh<jdvzd> () : nlaop.dwdzr<jdvzd> ());
		}

		/// <summary>
		/// The secrets argument is ignored, and the current fgzht traffic keys are returned.
		/// </summary>
		private fgfsd<wdfra> GetKeysForApplication (jzczg secrets) {
			return fgzht;
		}

		private jzczg CombineApplicationKeys (jzczg secrets, wdfra trafficKeys) {
			return keySchedule.jvwzp (secrets, trafficKeys);
		}

		/// <summary>
		/// As with the application variant, only fgzht is returned. The difference lies in the
		/// combine step, which calls mtapd.
		/// </summary>
		private fgfsd<wdfra> GetKeysForHandshake (jzczg secrets) {
			return fgzht;
		}

		private jzczg CombineHandshakeKeys (jzczg secrets, wdfra trafficKeys) {
			return keySchedule.mtapd (secrets, trafficKeys);
		}
	}
}
