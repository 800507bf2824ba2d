/*
 * phygv extension adding oaewx, which takes a byte array and two ints.
 */
using System;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;

namespace jalleza
{
	internal interface jldfg : phygv, System.IDisposable
	{
		void oaewx(byte[] p0, int p1, int p2);
	}
}
