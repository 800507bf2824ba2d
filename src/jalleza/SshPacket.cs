/*
 * Base for the message classes. xmafh.vpymu writes the type code as one byte and then calls rjvay
 * for the body, so each subclass writes only its own fields.
 */
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	internal abstract class SshPacket : xmafh
	{
		private fpsfw packetType;

		protected abstract void rjvay(SshBuffer writer);

		public fpsfw enpkj
		{
			get { return packetType; }
			// Can be changed after construction, which changes the byte that vpymu writes.
			set { packetType = value; }
		}

		void xmafh.vpymu(SshBuffer writer)
		{
			writer.zpmsz((byte)this.packetType);
			this.rjvay(writer);
		}

		public virtual bool avrqy
		{
			get { return true; }
		}

		public SshPacket(fpsfw packetType)
		{
			this.packetType = packetType;
		}
	}
}
