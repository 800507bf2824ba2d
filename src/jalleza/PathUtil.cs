using System.Text;


namespace jalleza
{
	internal static class PathUtil
	{
		/// <summary>
		/// Attempts to convert a Windows path to a server path; a path that is not converted is returned unchanged unless the server reports it as invalid.
		/// </summary>
		/// <param name="server"></param>
		/// <param name="strPath"></param>
		/// <param name="bForceConvert"></param>
		/// <returns></returns>
		public static string vigxd(string strPath, PathHelper server, bool bForceConvert)
		{
			if (bForceConvert)
			{
				// program is trying to convert a path, do the best-guess conversion
				string result = ConvertWindowsPath(strPath, server);

				// fixing bad results (in case a path like C:\temp is preceded by other text starting with /)
				if (result == null && strPath.Length > 0 && strPath[0] == '/')
				{
					int idx = strPath.IndexOf(":\\");
					// idx > 0 guarantees idx - 1 is a valid start for the drive letter.
					if (idx > 0)
						result = ConvertWindowsPath(strPath.Substring(idx - 1), server);
				}

				if (result != null)
					return result;
			}

			// Reached both when conversion is not requested and when it failed, so an
			// unconvertible path is still checked before being returned as is.
			if (server.hpejh(strPath))
				throw new FileSystemOperationException(heexm.puflz);
			else
				return strPath;
		}

		private static string ConvertWindowsPath(string path, PathHelper server)
		{
			int len = path.Length;
			if (len < 2)
				return null;

			int pos;
			// Accepts both "C:..." and "/C:..." (or "\C:..."); pos points at the drive letter.
			if (IsSlash(path[0]))
			{
				// path like /C:...
				if (len < 3 || path[2] != ':')
					return null;
				pos = 1;
			}
			else
			{
				// path like C:...
				if (path[1] != ':')
					return null;
				pos = 0;
			}

			char drive = path[pos];
			// Drive letters are lower-cased so "C:" and "c:" give the same server path; any
			// non-letter is rejected, not returned as null.
			if (drive >= 'A' && drive <= 'Z')
				drive = (char)(drive - 'A' + 'a');
			else if (drive < 'a' || drive > 'z')
				throw new FileSystemOperationException(heexm.puflz);

			pos += 2;

			var newPath = "/" + drive;

			// A bare drive such as "C:" becomes "/c/"; otherwise the next character must be a
			// slash, so "C:temp" is rejected.
			if (path.Length > pos)
			{
				if (!IsSlash(path[pos]))
					throw new FileSystemOperationException(heexm.puflz);

				pos++;
				path = path.Substring(pos).Replace("\\", "/");

				// Example: "C:\temp\a.txt" becomes "/c" plus the result of combining "/" with
				// "temp/a.txt".
				path = server.lfxtf("/", path);

				newPath = newPath + path;
			}
			else
				newPath = newPath + '/';

			return newPath;
		}

		private static bool IsSlash(char c)
		{
			return c == '/' || c == '\\';
		}

		/// <summary>
		/// Creates a UNIX-style 'ls -l' line for the given item.
		/// </summary>
		/// <param name="item">The item to describe.</param>
		/// <param name="utcTimestampEnabled">Indicates whether the daylight saving time correction is applied to the timestamp.</param>
		/// <param name="now">Specifies "current" time (used for item timestamp formatting).</param>
		/// <param name="precision">Precision of time to be sent.</param>
		/// <param name="description"></param>
		/// <returns></returns>
		public static string bpkjr(FileSystemItemInfo item, System.DateTime now, bool utcTimestampEnabled, dhctl description, int precision)
		{
			var sb = new StringBuilder();
			kdpnl(sb, item, now, utcTimestampEnabled, description, precision);
			return sb.ToString();
		}

		/// <summary>
		/// Creates a UNIX-style 'ls -l' line for the given item.
		/// </summary>
		/// <param name="sb"></param>
		/// <param name="item">The item to describe.</param>
		/// <param name="utcTimestampEnabled">Indicates whether the daylight saving time correction is applied to the timestamp.</param>
		/// <param name="now">Specifies "current" time (used for item timestamp formatting).</param>
		/// <param name="precision">Precision of time to be sent.</param>
		/// <param name="description"></param>
		/// <returns></returns>
		public static void kdpnl(StringBuilder sb, FileSystemItemInfo item, System.DateTime now, bool utcTimestampEnabled, dhctl description, int precision)
		{
			//-rw-r--r--    1 owner    users           0 2009-02-20 11:12:53.0296308 +0100 hello.txt
			if (precision > 0)
			{
				// When the flag in pfbdi is set, the base permissions start empty and only the
				// type-specific bits are added.
				int attr = ((item.pfbdi & FileItemAttributes.lttyr) != 0 ? 0 : description.hqjpg);
				int numlinks = 1;

				if (item.mkfgb == Rebex.IO.ItemType.Directory)
				{
					// is directory
					sb.Append('d');
					attr |= description.vsywd;
					numlinks = 2;
				}
				else if (item.mkfgb == Rebex.IO.ItemType.Device)
				{
					// is device
					sb.Append('b');
					attr |= description.wangf;
				}
				else
				{
					// is regular file
					sb.Append('-');
					attr |= description.wangf;
				}

				// Starts at bit 8 (octal 400, owner read) and walks down to bit 0, giving the nine
				// rwx characters in Unix order.
				int mask = 1 << 8;

				for (int i = 0; i < 3; i++)
				{
					// owner, group, others
					sb.Append((attr & mask) != 0 ? 'r' : '-');
					mask >>= 1;
					sb.Append((attr & mask) != 0 ? 'w' : '-');
					mask >>= 1;
					sb.Append((attr & mask) != 0 ? 'x' : '-');
					mask >>= 1;
				}

				ykvmd.kykka(sb, " {0} {1} {2} ", new object[] { numlinks, description.vjdli, "users" });

				// format size as is, no grouping
				sb.Append(item.wklry.ToString().PadLeft(10));
				sb.Append(" ");

				// dates
				var dt = item.jbbsb;
				var localTime = dt.ToLocalTime();

				if (utcTimestampEnabled)
				{
					// Example: with the option on, 14:00 local summer time is written as 13:00,
					// removing the daylight saving hour.
					if (localTime.IsDaylightSavingTime())
					{
						localTime = localTime.AddHours(-1);
					}
				}

				// Use better format when using high precision.
				if (precision > 1)
				{
					// 600000000 ticks is one minute, so tdiff is the local offset in minutes; +90
					// prints "+0130".
					var tdiff = (localTime.Ticks - dt.Ticks) / 600000000;
					var positive = tdiff >= 0;
					tdiff = System.Math.Abs(tdiff);
					// The trailing literal "00" pads the seven tick digits to nine, giving
					// nanosecond-style output.
					ykvmd.detqx(sb, "{0:yyyy-MM-dd HH:mm:ss.fffffff00} ", localTime);
					ykvmd.kykka(sb, "{0}{1:D2}{2:D2} ", new object[] {
						positive ? '+' : '-',
						tdiff / 60, tdiff % 60 });
				}
				else
				{
					// Like ls, items from another year or more than 180 days from now show the
					// year instead of the time.
					if (now.Year != localTime.Year
						|| ((now - localTime).Duration().TotalDays) >= 180)
					{
						ykvmd.detqx(sb, "{0:MMM dd  yyyy} ", localTime);
					}
					else
						ykvmd.detqx(sb, "{0:MMM dd HH:mm} ", localTime);
				}
			}

			// Precision 0 or below writes only the name. Control characters become '?', no-break
			// space becomes a space, and soft hyphen is dropped, so the name cannot break the
			// listing line.
			foreach (char c in item.azxnf)
			{
				var c2 = c;

				if (c2 < 32 || (c2 >= 127 && c2 < 160))
					c2 = '?';
				else if (c2 == 160)
					c2 = ' ';

				if (c2 == 173)
					continue;

				sb.Append(c2);
			}
		}

	}
}
