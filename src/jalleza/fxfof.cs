using System;

namespace jalleza
{
	internal static class fxfof
	{
		/// <summary>
		/// Wraps the specified channel into a channel that uses the given key material and returns it.
		/// </summary>
		/// <param name="channel">The channel to wrap.</param>
		/// <param name="keyMaterial">The key material for the new channel.</param>
		/// <param name="role">The role of this side of the connection.</param>
		/// <returns>The new channel.</returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// The specified <paramref name="channel"/> is <c>null</c>.</exception>
		public static wajqj pkzny(this wajqj channel, holxl<byte> keyMaterial, aktmr role)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}

			srowz wrapper = new srowz(channel, keyMaterial);
			// Only the eckpp role calls qgevb on the wrapper. Other roles get it as constructed.
			if (role == aktmr.eckpp)
			{
				wrapper.qgevb();
			}
			return wrapper;
		}

		/// <summary>
		/// Returns channel that supresses cleanup on the same channel based on given parameter.
		/// </summary>
		/// <param name="channel">The source channel.</param>
		/// <param name="throwAwayUnderlyingInnerSocketSwitch">The flag for suppressed cleanup.</param>
		/// <returns>Returns the wrapping <see cref="ygvum"/>.</returns>
		public static wajqj txzja(this wajqj channel, iugju throwAwayUnderlyingInnerSocketSwitch)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}

			return new ygvum(channel, throwAwayUnderlyingInnerSocketSwitch);
		}
	}
}
