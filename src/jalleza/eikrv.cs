/*
 * Disposable object holding aktmr and xhpwh values, a long, related eikrv instances and scqns
 * items. Seventeen methods each take one input type of their own and return skwur<vzbal>, while
 * dhbhp and lfhhf return fgfsd<jzczg> for a Rebex TLS 1.3 KeyScheduleType, and thnan takes no
 * arguments.
 */
using System;
using System.Collections.Generic;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;

namespace jalleza
{
	internal interface eikrv : IDisposable
	{
		aktmr gepoz { get; }

		xhpwh aqhkk { get; }

		long gzecf { get; }

		IEnumerable<eikrv> cppjb { get; }

		fgfsd<eikrv> nkrwz { get; }

		IEnumerable<scqns> adyhl { get; }

		fgfsd<jzczg> kjnwt { get; }

		/// <summary>
		/// These methods differ only in name and parameter type; all share the skwur&lt;vzbal&gt;
		/// result.
		/// </summary>
		skwur<vzbal> nqhfb(asest p0);

		skwur<vzbal> nbxph(tjzop p0);

		skwur<vzbal> bumvm(wucnn p0);

		skwur<vzbal> iyjpl(ieowg p0);

		skwur<vzbal> jdpqt(uiayr p0);

		skwur<vzbal> ugccd(gqjyg p0);

		skwur<vzbal> wmbxu(drkai p0);

		skwur<vzbal> nqhwi(fsdva p0);

		skwur<vzbal> wuqrx(gsvff p0);

		skwur<vzbal> ynzcq(pyipi p0);

		skwur<vzbal> zuagf(bfhtk p0);

		skwur<vzbal> hfjfz(bkngm p0);

		skwur<vzbal> itohl(lxgoc p0);

		skwur<vzbal> zkajd(vvose p0);

		skwur<vzbal> uauib(tgodw p0);

		skwur<vzbal> exzyb(xitch p0);

		skwur<vzbal> cgbtq(lqyak p0);

		fgfsd<jzczg> dhbhp(KeyScheduleType p0);

		fgfsd<jzczg> lfhhf(KeyScheduleType p0);

		void thnan();
	}
}
