/*
 * Parses a global request into its type, its reply flag and all remaining bytes, leaving the
 * type-specific fields undecoded. anzor wraps those leftover bytes in a fresh SshBuffer so a
 * caller can read the fields of the request type it recognises. rjvay writes the bytes back
 * unchanged with zqixt.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_GLOBAL_REQUEST
	internal class GlobalRequestPacket : SshPacket
	{
		private string requestType;  // RequestType
		private bool wantReply;  // WantReply
		private byte[] requestData;  // Other packet data

		public string plerb { get { return requestType; } }
		public bool eoekc { get { return wantReply; } }

		protected override void rjvay(SshBuffer writer)
		{
			writer.gufjw(this.requestType);
			writer.xhxwt(this.wantReply);
			writer.zqixt(this.requestData);
		}

		public SshBuffer anzor()
		{
			return new SshBuffer(requestData);
		}

		public GlobalRequestPacket(SshBuffer reader)
			: base(fpsfw.fysxr)
		{
			try
			{
				this.requestType = reader.dmwvr();  // RequestType
				this.wantReply = reader.qjcwy();  // WantReply
				this.requestData = reader.svybx();  // OtherPacketData (rest of the bytes)
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}
	}
}
