/*
 * Extends stkty with wuvgf and ecutt<int> properties, an asynchronous iayoq, a synchronous qcahq,
 * and tuhcj returning oexfb.
 */
using System.Threading.Tasks;
using Rebex.Net.Tls13;

namespace jalleza
{
	internal interface gtgvf : stkty
	{
        wuvgf ctfgu
		{
			 
			get;
			 
		}

		ecutt<int> idvwd
		{
			 
			get;
			 
		}

		Task iayoq();

		void qcahq();

		oexfb tuhcj();
	}
}
