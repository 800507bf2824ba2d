/*
 * phygv extension; wotfw takes a byte array and an int and returns an int.
 */
using System;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;

namespace jalleza
{
	internal interface lervk : phygv, System.IDisposable
	{
		int wotfw(byte[] p0, int p1);
	}
}
