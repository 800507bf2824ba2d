using System.Text;
using Rebex.Net;

namespace jalleza {
	/// <summary>
	/// Type 6 message carrying one name string. The parsing constructor rejects any other type
	/// byte.
	/// </summary>
	internal class SshAgentProtocolSystemDeleteAll : SshAgentProtocolMessage {
		private string m_name;

		public override void Write(NetBuffer buf) {
			// Type 6 is checked again when this message is parsed.
			WriteHeader(buf, 6);
			WriteString(buf, m_name);
		}

		public SshAgentProtocolSystemDeleteAll(string name) {
			m_name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshAgentProtocolSystemDeleteAll"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count of bytes.</param>
		/// <param name="encoding">The encoding to use.</param>
		/// <exception cref="SshException">Incorrect packet type.</exception>
		public SshAgentProtocolSystemDeleteAll(byte[] buffer, int offset, int count, Encoding encoding) {
			var reader = new SshDataReaderBigEndian(buffer, offset, count, encoding);

			// Read packet type
			var packetType = reader.ReadByte();
			if (packetType != 6) {
				var message = StringTools.FormatInvariant("Unexpected packet {0}.", packetType);
				throw new SshException(SshDisconnectReason.ProtocolError, message);
			}

			m_name = reader.ReadString();
		}
	}
}
