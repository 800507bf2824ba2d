/*
 * Disposable; five methods take a StandardCipherSuite, one returning bool, and vjnkm returns a
 * holxl<StandardCipherSuite>; hirot extends it.
 */
using Rebex.Net.Tls13;

namespace jalleza
{
	internal interface mptav : System.IDisposable
	{
		sajys nempo(StandardCipherSuite p0);

		bool vimck(StandardCipherSuite p0);

		gbnpc dbizb(StandardCipherSuite p0);

		wsivp fcfgz(StandardCipherSuite p0);

		wylfr ttsut(StandardCipherSuite p0);

		holxl<StandardCipherSuite> vjnkm();
	}
}
