using System.Text;
using Rebex.Net;

namespace jalleza {
	/// <summary>
	/// Sign Request
	/// </summary>
	internal class SshAgentProtocolSignRequest : SshAgentProtocolMessage {
		/// <summary>
		/// Type 3 message carrying only a signed 32-bit sequence number.
		/// </summary>
		private int m_sequenceNumber;

		public override void Write(NetBuffer buf) {
			WriteHeader(buf, 3);
			WriteInt32(buf, m_sequenceNumber);
		}

		public SshAgentProtocolSignRequest(int sequenceNumber) {
			this.m_sequenceNumber = sequenceNumber;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshAgentProtocolSignRequest"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count bytes.</param>
		/// <param name="encoding">The encoding to use.</param>
		/// <exception cref="SshException">Incorrect packet type.</exception>
		public SshAgentProtocolSignRequest(byte[] buffer, int offset, int count, Encoding encoding) {
			var reader = new SshDataReaderBigEndian(buffer, offset, count, encoding);

			// Read packet type
			var packetType = reader.ReadByte();
			if (packetType != 3) {
				var message = StringTools.FormatInvariant("Unexpected packet {0}.", packetType);
				throw new SshException(SshDisconnectReason.ProtocolError, message);
			}

			// Read as signed, matching WriteInt32 in Write.
			this.m_sequenceNumber = reader.ReadInt32();
		}
	}
}
