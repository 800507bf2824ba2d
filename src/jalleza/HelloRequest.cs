/*
 * Header-only handshake message: rlzzc is fixed at 4, so the written body length is zero, and
 * parsing ignores the buffer.
 */
using Rebex;
using Rebex.Net;

namespace jalleza
{
	internal class HelloRequest : HandshakeMessage
	{
		public override int rlzzc
		{
			get
			{
				return 4;
			}
		}

		public override void qxhhd(byte[] buffer, int offset)
		{
			base.qxhhd(buffer, offset);
		}

		public HelloRequest(byte[] buffer, int offset, int length) : base(vresz.exdio)
		{
		}

		public HelloRequest() : base(vresz.exdio)
		{
		}
	}
}
