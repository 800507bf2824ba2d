/*
 * Disposable source of eikrv: four methods start from an int and an ntgic, two of those with a
 * pbiat, and two return a new eikrv from an existing one and an xhpwh.
 */
using System;

namespace jalleza
{
	internal interface hppih : IDisposable
	{
		eikrv fhigw(int p0, ntgic p1);

		eikrv khuji(int p0, ntgic p1);

		eikrv pvxsq(int p0, pbiat p1, ntgic p2);

		eikrv pxhob(int p0, pbiat p1, ntgic p2);

		eikrv pnfvc(eikrv p0, xhpwh p1);

		eikrv vbcng(eikrv p0, xhpwh p1, pbiat p2);
	}
}
