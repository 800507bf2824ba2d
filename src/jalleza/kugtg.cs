/*
 * hajjq extension with zvzmq over five holxl<byte> values returning int, and cgbfs taking an
 * fplly.
 */
using System;
using Rebex.Net.Tls13.CryptoServices;

namespace jalleza
{
	internal interface kugtg : hajjq, System.IDisposable
	{
		int zvzmq(holxl<byte> p0, holxl<byte> p1, holxl<byte> p2, holxl<byte> p3, holxl<byte> p4);

		void cgbfs(fplly p0);
	}
}
