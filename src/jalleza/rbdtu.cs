/*
 * Timeout settings whose overridable values come from overriddenTimeouts once any setter has run,
 * and from the base otherwise. Each setter normalizes its value and builds a new override through
 * slros. It starts from the current override when one exists, and from the base settings the first
 * time.
 */
using System;

namespace jalleza
{
	internal class rbdtu : vkagv
	{
		private vkagv overriddenTimeouts;

		public override TimeSpan chcyz => overriddenTimeouts != null ? overriddenTimeouts.chcyz : base.chcyz;

		public override TimeSpan vhxtf => overriddenTimeouts != null ? overriddenTimeouts.vhxtf : base.vhxtf;

		public override TimeSpan upnjs => overriddenTimeouts != null ? overriddenTimeouts.upnjs : base.upnjs;

		public override int ixzjo => overriddenTimeouts != null ? overriddenTimeouts.ixzjo : base.ixzjo;

		/// <summary>
		/// Same as ixzjo, except that nwyqz turns any non-positive value into -1; mztbp does the
		/// same for exwvb.
		/// </summary>
		public int ygdfe => overriddenTimeouts != null ? nwyqz(overriddenTimeouts.ixzjo) : nwyqz(base.ixzjo);

		public override int exwvb => overriddenTimeouts != null ? overriddenTimeouts.exwvb : base.exwvb;

		public int mztbp => overriddenTimeouts != null ? nwyqz(overriddenTimeouts.exwvb) : nwyqz(base.exwvb);

		public override int vyrsy => overriddenTimeouts != null ? overriddenTimeouts.vyrsy : base.vyrsy;

		public rbdtu(TimeSpan receiveTimeout, TimeSpan sendTimeout, TimeSpan cleanUpTimeout)
			: base(receiveTimeout, sendTimeout, cleanUpTimeout)
		{
		}

		public rbdtu(TimeSpan receiveTimeout, TimeSpan sendTimeout)
			: base(receiveTimeout, sendTimeout)
		{
		}

		public rbdtu(int receiveTimeoutInMs, int sendTimeoutInMs, int cleanUpTimeoutInMs)
			: base(receiveTimeoutInMs, sendTimeoutInMs, cleanUpTimeoutInMs)
		{
		}

		public rbdtu(int receiveTimeoutInMs, int sendTimeoutInMs)
			: base(receiveTimeoutInMs, sendTimeoutInMs)
		{
		}

		public rbdtu(TimeSpan timeout)
			: base(timeout)
		{
		}

		public rbdtu(int timeoutInMs)
			: base(timeoutInMs)
		{
		}

		/// <summary>
		/// Sets the first two slros values together. bgpzv sets only the first and vlnze only the
		/// second, each passing null for the rest.
		/// </summary>
		public void sdcou(int value)
		{
			int num = NormalizeTimeout(value);
			overriddenTimeouts = (overriddenTimeouts == null) ? slros(num, num, null) : overriddenTimeouts.slros(num, num, null);
		}

		public void bgpzv(int value)
		{
			int num = NormalizeTimeout(value);
			overriddenTimeouts = (overriddenTimeouts == null) ? slros(num, null, null) : overriddenTimeouts.slros(num, null, null);
		}

		public void vlnze(int value)
		{
			int num = NormalizeTimeout(value);
			overriddenTimeouts = (overriddenTimeouts == null) ? slros(null, num, null) : overriddenTimeouts.slros(null, num, null);
		}

		/// <summary>
		/// Throws below -1 and maps -1 and 0 to -1. Values from 1 to 999 are raised to 1000 and
		/// larger values are kept, so 250 gives 1000 and 5000 stays 5000.
		/// </summary>
		private static int NormalizeTimeout(int value)
		{
			if (value < -1)
			{
				throw gctfa.ucjix("value", value, "Timeout is out of range of valid values.");
			}
			if (value <= 0)
			{
				return -1;
			}
			if (value >= 1000)
			{
				return value;
			}
			return 1000;
		}

		public static int nwyqz(int timeoutInMs)
		{
			if (timeoutInMs > 0)
			{
				return timeoutInMs;
			}
			return -1;
		}
	}
}
