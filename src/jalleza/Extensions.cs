/*
 * Holds string predicates built once in the static constructor: a non-empty check, plus
 * case-insensitive 'rsa', 'dsa' and 'dh' prefix tests, each paired with NotNull through
 * gydql.jlocn.
 */
using System;

namespace jalleza
{
	internal static class Extensions
	{
		private static Func<string, bool> notNull;
		private static Func<string, bool> beginsWithRsa;
		private static Func<string, bool> beginsWithDsa;
		private static Func<string, bool> beginsWithDh;

		static Extensions()
		{
			Initialize();
		}

		public static Func<string, bool> NotNull
		{
			get
			{
				return notNull;
			}
			private set
			{
				notNull = value;
			}
		}

		public static Func<string, bool> BeginsWithRsa
		{
			get
			{
				return beginsWithRsa;
			}
			private set
			{
				beginsWithRsa = value;
			}
		}

		public static Func<string, bool> BeginsWithDsa
		{
			get
			{
				return beginsWithDsa;
			}
			private set
			{
				beginsWithDsa = value;
			}
		}

		public static Func<string, bool> BeginsWithDh
		{
			get
			{
				return beginsWithDh;
			}
			private set
			{
				beginsWithDh = value;
			}
		}

		private static void Initialize()
		{
			// NotNull must be assigned first, because the three prefix predicates read it when
			// they are built; before that it would be null.
			NotNull = IsNotEmpty;
            var notNullAndBeginsWithRsa = gydql.jlocn<string>(NotNull, StartsWithRsa);
            BeginsWithRsa = notNullAndBeginsWithRsa;

			BeginsWithDsa = gydql.jlocn<string>(NotNull, StartsWithDsa);
			BeginsWithDh = gydql.jlocn<string>(NotNull, StartsWithDh);
		}

		private static bool StartsWithDsa(string p0)
		{
            // Ordinal and case-insensitive, so 'DSA' and 'dsa_key' both match.
            return p0.StartsWith("dsa", StringComparison.OrdinalIgnoreCase);
		}

		private static bool StartsWithRsa(string p0)
		{
            return p0.StartsWith("rsa", StringComparison.OrdinalIgnoreCase);
		}

		private static bool IsNotEmpty(string p0)
		{
			return !string.IsNullOrEmpty(p0);
        }

        /// <summary>
        /// Unlike its siblings this method is public, and it dereferences p0 directly, so a null
        /// string throws NullReferenceException here.
        /// </summary>
        public static bool StartsWithDh(string p0)
		{
            return p0.StartsWith("dh", StringComparison.OrdinalIgnoreCase);
        }
	}
}
