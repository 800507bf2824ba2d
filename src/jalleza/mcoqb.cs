/*
 * Exposes a bool, an int and a string, two byte-slice methods returning int, the second taking an
 * extra leading int, and avlou, kskwo with a nullable int, and rzalc.
 */
using Rebex.Net;

namespace jalleza
{
	internal interface mcoqb
	{
		bool qyxzm
		{
			 
			get;
			 
		}

		int xhbsf
		{
			 
			get;
			 
		}

		int nzwxs(byte[] p0, int p1, int p2);

		int pwatz(int p0, byte[] p1, int p2, int p3);

		void avlou();

		void kskwo(int? p0);

		void rzalc();
        string ywyqo
		{
			 
			get;
			 
		}
	}
}
