/*
 * Holds a success message of type 2 whose payload is a byte blob; it is built either from bytes to
 * send or by parsing a received buffer.
 */
using System.Text;
using Rebex.Net;

namespace jalleza {
	/// <summary>
	/// Success
	/// </summary>
	internal class SshAgentProtocolSystemSuccess : SshAgentProtocolMessage {
		public static readonly SshAgentProtocolSystemSuccess Default = new SshAgentProtocolSystemSuccess(new byte[0]);

		private byte[] m_data;

		public override void Write(NetBuffer buf) {
			WriteHeader(buf, 2);
			// A null payload is written as a zero uint32, the empty length; the shared Default
			// instance carries an empty array instead.
			if (m_data != null) {
				WriteBytes(buf, m_data, false);
			} else {
				WriteUInt32(buf, 0);
			}
		}

		public SshAgentProtocolSystemSuccess(byte[] data) {
			m_data = data;
		}

		public SshAgentProtocolSystemSuccess(byte[] buffer, int offset, int count, Encoding encoding) {
			var reader = new SshDataReaderBigEndian(buffer, offset, count, encoding);

			// Read packet type
			var packetType = reader.ReadByte();
			if (packetType != 2) {
				var message = StringTools.FormatInvariant("Unexpected packet {0}.", packetType);
				throw new SshException(SshDisconnectReason.ProtocolError, message);
			}

			m_data = reader.ReadBytes();
		}
	}
}
