using System;

namespace jalleza
{
	internal static class SystemClock
	{
		/// <summary>
		/// Returns the same cached delegate on every call, so no new closure is allocated per
		/// caller.
		/// </summary>
		public static Func<DateTime> GetUtcNowProvider()
		{
			return SystemClock.UtcNowProvider;
		}

		private static readonly Func<DateTime> UtcNowProvider = () => DateTime.UtcNow;
	}
}
