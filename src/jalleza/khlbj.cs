/*
 * Asynchronous object built on sawxa and wyrbw whose ftrfj and osqzc take an hhsir, osqzc also a
 * TimeSpan.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net.Tls13;

namespace jalleza
{
	internal interface khlbj : sawxa, wyrbw, System.IDisposable, jkwqb
	{
		Task<int> ftrfj(hhsir p0);

		Task<int> osqzc(hhsir p0, TimeSpan p1);
	}
}
