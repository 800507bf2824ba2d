/*
 * Disposable producer of jzczg values: vjmxa starts from aktmr, vksfv and wdfra, and each other
 * method returns a new jzczg from one or two earlier ones, two also taking a StandardCipherSuite
 * and a nullable hbjdx.
 */
using System;
using Rebex.Net.Tls13;

namespace jalleza
{
	internal interface fovwg : IDisposable
	{
		/// <summary>
		/// p3 defaults to null, so callers may leave out the nqxuc.
		/// </summary>
		jzczg vjmxa(aktmr p0, vksfv p1, wdfra p2, nqxuc p3 = null);

		jzczg mtapd(jzczg p0, wdfra p1);

		jzczg jvwzp(jzczg p0, wdfra p1);

		jzczg ltqrx(jzczg p0, wdfra p1, fgfsd<jtnaw> p2, hbjdx? p3, StandardCipherSuite p4);

		jzczg tzphe(jzczg p0, wdfra p1, fgfsd<jtnaw> p2, hbjdx? p3, StandardCipherSuite p4);

		jzczg obgyf(jzczg p0, jzczg p1);

		jzczg apgwv(jzczg p0);

		jzczg abbwt(jzczg p0);

		jzczg nhccn(jzczg p0);

		jzczg rlznt(jzczg p0);

		jzczg yeanj(jzczg p0);
	}
}
