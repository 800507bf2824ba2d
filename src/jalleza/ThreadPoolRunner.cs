using System.Threading;

namespace jalleza
{
	/// <summary>
	/// Runs work on the thread pool.
	/// </summary>
	internal static class ThreadPoolRunner
	{
		public static void lfajz(WaitCallback callback)
		{
			ThreadPool.QueueUserWorkItem(callback, null);
		}
	}
}
