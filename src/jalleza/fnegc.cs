/*
 * Disposable; aitvh returns an rhysd from ckmdq, jzczg and dhupo, and gbrmj returns ilkok<xbkqe>
 * from ilkok<rhysd>, a holxl<byte> and an nqxuc.
 */
namespace jalleza
{
	internal interface fnegc : System.IDisposable
	{
		rhysd aitvh(ckmdq p0, jzczg p1, dhupo p2);

		ilkok<xbkqe> gbrmj(ilkok<rhysd> p0, holxl<byte> p1, nqxuc p2);
	}
}
