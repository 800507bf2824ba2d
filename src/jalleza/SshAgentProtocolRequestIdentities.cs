using System.Text;
using Rebex.Net;

namespace jalleza {
	/// <summary>
	/// Type 5 message carrying one name string. The same type byte is required when it is parsed.
	/// </summary>
	internal class SshAgentProtocolRequestIdentities : SshAgentProtocolMessage {
		private string m_name;

		public override void Write(NetBuffer buf) {
			// Type 5 is checked again when this message is parsed.
			WriteHeader(buf, 5);
			WriteString(buf, m_name);
		}

		public SshAgentProtocolRequestIdentities(string name) {
			m_name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshAgentProtocolRequestIdentities"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count bytes.</param>
		/// <param name="encoding">The encoding to use.</param>
		/// <exception cref="SshException">Incorrect packet type.</exception>
		public SshAgentProtocolRequestIdentities(byte[] buffer, int offset, int count, Encoding encoding) {
			var reader = new SshDataReaderBigEndian(buffer, offset, count, encoding);

			// Read packet type
			var packetType = reader.ReadByte();
			if (packetType != 5) {
				var message = StringTools.FormatInvariant("Unexpected packet {0}.", packetType);
				throw new SshException(SshDisconnectReason.ProtocolError, message);
			}

			m_name = reader.ReadString();
		}
	}
}
