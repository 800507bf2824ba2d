using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEX_DH_GEX_REQUEST and its old form
	// - the old form carries only the preferred size
	internal class KexDhGexRequestPacket : SshPacket
	{
		/// <summary>
		/// The old form sends only the preferred size, so the minimum and maximum are filled in
		/// locally.
		/// </summary>
		private readonly int minimum;
		private readonly int preferred;
		private readonly int maximum;

		protected override void rjvay(SshBuffer writer)
		{
			// [uint32 min]
			if (enpkj != fpsfw.uubbr)
				writer.ywunq(this.minimum);

			// [uint32 n]
			writer.ywunq(this.preferred);

			// [uint32 max] - not in the old form
			if (enpkj != fpsfw.uubbr)
				writer.ywunq(this.maximum);
		}

		public KexDhGexRequestPacket(int preferred)
			: base(fpsfw.uubbr)
		{
			this.preferred = preferred;

			// For a preferred size of 1024, the range is 512 to 2048; for 4096 it is 512 to 4096.
			// The preferred size always stays inside the range.
			this.minimum = Math.Min(512, this.preferred);
			this.maximum = Math.Max(2048, this.preferred);
		}

		public KexDhGexRequestPacket(SshBuffer reader, fpsfw packetType)
			: base(packetType)
		{
			try
			{
				switch (enpkj)
				{
					// [uint32 min, n, max]
					default:
						this.minimum = reader.obqvw();
						this.preferred = reader.obqvw();
						this.maximum = reader.obqvw();
						break;

					// [uint32 n]
					case fpsfw.uubbr:   // old request body
						this.preferred = reader.obqvw();
						this.minimum = Math.Min(512, this.preferred);
						this.maximum = Math.Max(2048, this.preferred);
						break;
				}
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public bool nfloh
		{
			get { return enpkj == fpsfw.uubbr; }
		}

		public int gghca
		{
			get { return minimum; }
		}

		public int fkmqh
		{
			get { return maximum; }
		}

		public int hzaxv
		{
			get { return preferred; }
		}
	}
}
