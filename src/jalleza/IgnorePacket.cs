/*
 * Ignore message built from raw bytes or from text encoded as UTF-8, and parsed as one byte string
 * with ltvsr.
 */
using System;
using System.Text;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_IGNORE
	internal class IgnorePacket : SshPacket
	{
		private readonly byte[] data;  // SSH packet's body

		protected override void rjvay(SshBuffer p0)
		{
			// A null array is written as the integer 0 instead of a byte string.
			if (data != null)
				p0.wevyj(data);
			else
				p0.ywunq(0);
		}

		public IgnorePacket(SshBuffer reader)
			: base(fpsfw.pbxxv)
		{
			try
			{
				data = reader.ltvsr();
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public IgnorePacket(byte[] data)
			: base(fpsfw.pbxxv)
		{
			this.data = data;
		}

		public IgnorePacket(string data)
			: base(fpsfw.pbxxv)
		{
			this.data = UTF8Encoding.UTF8.GetBytes(data);
		}
	}
}
