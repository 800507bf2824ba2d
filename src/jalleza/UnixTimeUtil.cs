namespace jalleza
{
	/// <summary>
	/// Conversions between <see cref="System.DateTime"/> and Unix timestamps.
	/// </summary>
	internal static class UnixTimeUtil
	{
		/// <summary>
		/// 62135596800 seconds is the span from 0001-01-01 to 1970-01-01, so ticks / TicksPerSecond
		/// minus this gives Unix seconds.
		/// </summary>
		private const long UnixEpochSeconds = 62135596800; // TICKS_TO_UNIX_EPOCH / TICKS_PER_SECOND;
		private const long TicksPerSecond = 10000000;

		/// <summary>
		/// Converts unix timestamp string to datetime (UTC)
		/// </summary>
		public static bool TryParseUnixTimestamp(string timestamp, out System.DateTime result)
		{
			uint ts;
			// uint rejects negative and fractional input, so only timestamps from 1970 up to 2106
			// parse.
			bool bScs = uint.TryParse(timestamp, out ts);
			if (bScs)
				result = FromUnixTimestamp(ts, 0);
			else
				result = new System.DateTime(UnixEpochSeconds, System.DateTimeKind.Utc);
			return bScs;
		}

		/// <summary>
		/// Converts UTC to Unix timestamp, negative values are clamped to zero.
		/// </summary>
		public static long ToUnixTimestamp(System.DateTime value)
		{
			long epoch = GetUnixSeconds(value);
			return epoch >= 0 ? epoch : 0;
		}

		public static long GetUnixSeconds(System.DateTime value)
		{
			return value.Ticks / TicksPerSecond - UnixEpochSeconds;
		}

		/// <summary>
		/// Converts Unix timestamp to UTC.
		/// </summary>
		public static System.DateTime FromUnixTimestamp(long t, int nanoseconds)
		{
			// Nanoseconds below 100 are dropped; 1500 ns adds 15 ticks.
			return new System.DateTime((t + UnixEpochSeconds) * TicksPerSecond + nanoseconds/100, System.DateTimeKind.Utc);
		}

		public static int GetNanoseconds(System.DateTime value)
		{
			// The remainder is under 10,000,000 ticks, so times 100 it stays below 1e9 and fits in
			// an int. Before 1970, Ticks is still positive, so the result is never negative.
			return (int)(value.Ticks % TicksPerSecond) * 100;
		}
	}
}
