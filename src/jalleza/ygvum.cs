/*
 * Channel wrapper that always forwards sends and receives to the inner channel. It skips disposing
 * or shutting down the inner channel while the switch's izeap is true, and then returns azepi's
 * stored tasks instead. The switch is read at each call, so its value at that moment decides.
 */
using System;

namespace jalleza
{
	internal class ygvum : wajqj, jghxm, wyrbw, IDisposable, jkwqb, sawxa, skubd
	{
		private readonly wajqj underlyingChannel;

		private readonly iugju throwAwayUnderlyingInnerSocketSwitch;

		public wajqj zuovi => underlyingChannel;

		public ygvum(wajqj innerChannel, iugju suppressCleanupSwitch)
		{
			if (innerChannel == null)
			{
				throw new ArgumentNullException("innerChannel");
			}
			if (suppressCleanupSwitch == null)
			{
				throw new ArgumentNullException("suppressCleanupSwitch");
			}
			underlyingChannel = innerChannel;
			throwAwayUnderlyingInnerSocketSwitch = suppressCleanupSwitch;
		}

		public void Dispose()
		{
			if (!throwAwayUnderlyingInnerSocketSwitch.izeap)
			{
				underlyingChannel.Dispose();
			}
		}

		public System.Threading.Tasks.Task DisposeAsync()
		{
			if (!throwAwayUnderlyingInnerSocketSwitch.izeap)
			{
				return underlyingChannel.DisposeAsync();
			}
			return azepi.pkjnu;
		}

		public System.Threading.Tasks.Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			return underlyingChannel.ReceiveAsync(data);
		}

		public System.Threading.Tasks.Task<int> SendAsync(ArraySegment<byte> data)
		{
			return underlyingChannel.SendAsync(data);
		}

		public System.Threading.Tasks.Task ShutdownAsync()
		{
			if (!throwAwayUnderlyingInnerSocketSwitch.izeap)
			{
				return underlyingChannel.ShutdownAsync();
			}
			return azepi.gmauq;
		}

		/// <summary>
		/// Asks an interceptable inner channel first, and falls back to casting the inner channel
		/// itself when that returns null.
		/// </summary>
		public TInterface olmvk<TInterface>() where TInterface : class
		{
			if (underlyingChannel is skubd interceptable)
			{
				TInterface val = interceptable.olmvk<TInterface>();
				if (val != null)
				{
					return val;
				}
			}
			return underlyingChannel as TInterface;
		}
	}
}
