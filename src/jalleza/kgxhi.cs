/*
 * fnegc extension returning an rhysd from a dhupo and a jzczg, optionally with an ocsks, and
 * fgfsd<rhysd> from holxl<byte> input.
 */
using Rebex;
using Rebex.Net.Tls13;

namespace jalleza
{
	internal interface kgxhi : fnegc, System.IDisposable
	{
		rhysd gkvcb(dhupo p0, jzczg p1);

		rhysd cvcgp(dhupo p0, jzczg p1, ocsks p2);

		fgfsd<rhysd> usyqn(holxl<byte> p0);

		fgfsd<rhysd> hcurs(holxl<byte> p0);
	}
}
