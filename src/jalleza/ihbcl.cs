/*
 * Processes the client's Finished message in a TLS 1.3 handshake state. When it arrives, vcbcf
 * advances the key schedule held in kjnwt and checks the message's verify data against the
 * handshake key schedule. It then runs xxarm, folds the stored Finished message into the key
 * schedule, and records a client certificate chain. The steps are linked through rgntq.nijzc, but
 * each lambda ignores the previous value, so only their order ties them together. kjnwt is shared
 * state that is rewritten twice during one call, and connectionInfo receives any certificate chain
 * that is found.
 */
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using System;

namespace jalleza
{
	internal class ihbcl : ksfhz
	{
		public const string ixswe = "Bad client FinishedMessage.VerifyData.";
		private readonly bhyfs finishedDataService;
		private readonly fovwg keySchedules;
		private readonly mcfqt connectionInfo;
		/// <summary>
		/// A null service is rejected here, so later steps can use the three fields without
		/// checking them. The other arguments go straight to the base state together with
		/// xhpwh.xjlli.
		/// </summary>
		public ihbcl(hppih handshakeConnectionStateFactory, tzkix messageSerializer, ksfhz previousState, bhyfs serverVerifyFinishedDataService, fovwg keyScheduleService, mcfqt tlsConnectionInfo) : base(handshakeConnectionStateFactory, messageSerializer, previousState, xhpwh.xjlli)
		{
			if ((serverVerifyFinishedDataService == null ? 0 : 1) == 0)
			{
				throw new ArgumentNullException("serverVerifyFinishedDataService");
			}
			if ((keyScheduleService == null ? 0 : 1) == 0)
			{
				throw new ArgumentNullException("keyScheduleService");
			}
			if ((tlsConnectionInfo == null ? 0 : 1) == 0)
			{
				throw new ArgumentNullException("tlsConnectionInfo");
			}
			finishedDataService = serverVerifyFinishedDataService;
			keySchedules = keyScheduleService;
			connectionInfo = tlsConnectionInfo;
		}
		protected override skwur<vzbal> vcbcf(fsdva p0)
		{
			// The key schedule advances before verification. CheckClientFinished reads the
			// handshake key schedule through dhbhp, not the value this step has just stored in
			// kjnwt.
			skwur<jzczg> keySchedule = AdvanceKeySchedule();
			nuenz<jzczg, skwur<vzkem>> checkFinished = new nuenz<jzczg, skwur<vzkem>>((jzczg p1) => CheckClientFinished(p0));
			Func<jzczg, vzkem, shemy<jzczg, vzkem>> pairChecked = (jzczg a, vzkem b) => new shemy<jzczg, vzkem>(a, b);
			skwur<shemy<jzczg, vzkem>> afterCheck = rgntq.nijzc<jzczg, vzkem, shemy<jzczg, vzkem>>(keySchedule, checkFinished, pairChecked);
			nuenz<shemy<jzczg, vzkem>, skwur<scqns>> nextStep = new nuenz<shemy<jzczg, vzkem>, skwur<scqns>>((shemy<jzczg, vzkem> p1) => xxarm(p0));
			Func<shemy<jzczg, vzkem>, scqns, kildg<shemy<jzczg, vzkem>, scqns>> pairNext = (shemy<jzczg, vzkem> a, scqns b) => new kildg<shemy<jzczg, vzkem>, scqns>(a, b);
			skwur<kildg<shemy<jzczg, vzkem>, scqns>> afterNext = rgntq.nijzc<shemy<jzczg, vzkem>, scqns, kildg<shemy<jzczg, vzkem>, scqns>>(afterCheck, nextStep, pairNext);
			nuenz<kildg<shemy<jzczg, vzkem>, scqns>, skwur<jzczg>> applyFinished = new nuenz<kildg<shemy<jzczg, vzkem>, scqns>, skwur<jzczg>>((kildg<shemy<jzczg, vzkem>, scqns> p1) => ApplyFinishedMessage());
			Func<kildg<shemy<jzczg, vzkem>, scqns>, jzczg, ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>> pairApplied = (kildg<shemy<jzczg, vzkem>, scqns> a, jzczg b) => new ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>(a, b);
			skwur<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>> afterApply = rgntq.nijzc<kildg<shemy<jzczg, vzkem>, scqns>, jzczg, ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>>(afterNext, applyFinished, pairApplied);
			nuenz<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, skwur<vzkem>> storeCertificates = new nuenz<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, skwur<vzkem>>((ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg> p1) => StoreClientCertificates());
			Func<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem, cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>> pairStored = (ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg> a, vzkem b) => new cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>(a, b);
			skwur<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>> afterStore = rgntq.nijzc<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem, cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>>(afterApply, storeCertificates, pairStored);
			// After the four steps, their nested results are paired with the next state from
			// idbww.vbcng(this, xhpwh.gzthk, shbqa). The final map keeps only ybzns from that pair
			// in the returned vzbal.
			skwur<qkzuv<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, eikrv>> withNextState = rgntq.tvmil<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, qkzuv<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, eikrv>>(afterStore, new nuenz<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, qkzuv<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, eikrv>>((cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem> p1) => new qkzuv<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, eikrv>(p1, idbww.vbcng(this, xhpwh.gzthk, shbqa))));
			return rgntq.tvmil<qkzuv<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, eikrv>, vzbal>(withNextState, new nuenz<qkzuv<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, eikrv>, vzbal>((qkzuv<cxwxg<ckesn<kildg<shemy<jzczg, vzkem>, scqns>, jzczg>, vzkem>, eikrv> p1) => new vzbal(p1.ybzns)));
		}
		/// <summary>
		/// Filters entries of bqrsw.ccqkp by ileoz and follows jhwtx and then cbnza.txffa.xugff to
		/// certificate chains. It then reduces them with uvcmb, passing hppll.fpyrl.
		/// </summary>
		private skwur<vzkem> StoreClientCertificates()
		{
			fgfsd<hppll> chains = xbomz.kgfwv<Rebex.Security.Certificates.CertificateChain, hppll>(xbomz.sjlmi<rfnyo, Rebex.Security.Certificates.CertificateChain>(xbomz.sjlmi<vvose, rfnyo>(xbomz.aciya<vvose>(quywv<vvose>(bqrsw.ccqkp), (vvose p1) => p1.ileoz), (vvose p1) => p1.jhwtx), (rfnyo p1) => p1.cbnza.txffa.xugff), (Rebex.Security.Certificates.CertificateChain p1) => new hppll((fgfsd<Rebex.Security.Certificates.CertificateChain>)p1.kewor(), fgfsd<Rebex.Security.Certificates.CertificateChain>.qpudl));
			hppll first = chains.uvcmb(hppll.fpyrl);
			// When hzeyb is false, nothing is stored and the step still returns vzkem.aaxnw.
			if (first.xugff.hzeyb)
			{
				Rebex.Security.Certificates.CertificateChain certificateChain = first.xugff.iwipu();
				ffsow = (fgfsd<Rebex.Security.Certificates.CertificateChain>)certificateChain.kewor();
				// The chain is kept in two places: in ffsow on this state, and in
				// connectionInfo.zuwpn, where the chains already in zuwpn, read through lpgka, are
				// carried along as the second argument.
				connectionInfo.zuwpn = (fgfsd<hppll>)new hppll((fgfsd<Rebex.Security.Certificates.CertificateChain>)certificateChain.kewor(), xbomz.rwulk<Rebex.Security.Certificates.CertificateChain>(xbomz.kgfwv<hppll, fgfsd<Rebex.Security.Certificates.CertificateChain>>(connectionInfo.zuwpn, (hppll p1) => p1.lpgka)));
			}
			return (skwur<vzkem>)vzkem.aaxnw;
		}
		/// <summary>
		/// Replaces kjnwt with keySchedules.yeanj applied to the current schedule and returns the
		/// new one. kjnwt must already hold a schedule when this runs.
		/// </summary>
		private skwur<jzczg> AdvanceKeySchedule()
		{
			fgfsd<jzczg> current = kjnwt;
			jzczg keySchedule = current.iwipu();
			jzczg next = keySchedules.yeanj(keySchedule);
			kjnwt = (fgfsd<jzczg>)next;
			return (skwur<jzczg>)next;
		}
		/// <summary>
		/// Checks the incoming verify data (szqhs) with finishedDataService. The check uses the
		/// handshake key schedule's ffpim.ooudb, the stored Finished message fgzht, its fnzck and
		/// its nvmok.
		/// </summary>
		private skwur<vzkem> CheckClientFinished(fsdva p0)
		{
			holxl<byte> verifyData = p0.szqhs;
			fgfsd<wdfra> finishedOption = fgzht;
			wdfra finishedMessage = finishedOption.iwipu();
			vshtg fnzck = finishedMessage.fnzck;
			fgfsd<jzczg> keyScheduleOption = dhbhp(KeyScheduleType.Handshake);
			jzczg keySchedule = keyScheduleOption.iwipu();
			// A mismatch returns an error result that names the state and the reason, instead of
			// throwing.
			if (!finishedDataService.znrok((itsql)keySchedule.ffpim.ooudb, fnzck, verifyData, finishedMessage.nvmok))
			{
				return (skwur<vzkem>)zmviz.imlvk("ClientWaitForFinishedState/checkClientFinished - Bad client FinishedMessage.VerifyData.");
			}
			return (skwur<vzkem>)vzkem.aaxnw;
		}
		/// <summary>
		/// Folds the stored Finished message into the schedule in kjnwt through keySchedules.jvwzp.
		/// The result is written back to kjnwt and returned, so later code sees the updated
		/// schedule.
		/// </summary>
		private skwur<jzczg> ApplyFinishedMessage()
		{
			fgfsd<jzczg> updated = xbomz.kvstd<jzczg, wdfra, jzczg>(kjnwt, new tuajj<jzczg, fgfsd<wdfra>>(GetFinishedMessage), (jzczg a, wdfra b) => keySchedules.jvwzp(a, b));
			kjnwt = updated;
			return (skwur<jzczg>)kjnwt.iwipu();
		}
		/// <summary>
		/// Ignores its key-schedule argument and only adapts fgzht to the delegate shape that
		/// xbomz.kvstd expects.
		/// </summary>
		private fgfsd<wdfra> GetFinishedMessage(jzczg p0)
		{
			return fgzht;
		}
	}
}
