/*
 * Combines wyrbw and jkwqb, adding SendAsync over an ArraySegment returning Task<int>, and
 * ShutdownAsync.
 */
using System;
using System.Threading.Tasks;

namespace jalleza
{
	internal interface jghxm : wyrbw, System.IDisposable, jkwqb
	{
		Task<int> SendAsync(ArraySegment<byte> data);

		Task ShutdownAsync();
	}
}
