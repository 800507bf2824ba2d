using System.Text;
using Rebex.Net;

namespace jalleza {
	/// <summary>
	/// Failure
	/// </summary>
	internal class SshAgentProtocolSystemFailure : SshAgentProtocolMessage {
		private uint m_reason;
		private string m_description;
		private string m_language;

		public override void Write(NetBuffer buf) {
			WriteHeader(buf, 1);
			WriteUInt32(buf, m_reason);
			WriteString(buf, m_description);
			WriteString(buf, m_language);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshAgentProtocolSystemFailure"/> class.
		/// </summary>
		/// <param name="reason">The reason of the failure.</param>
		/// <param name="description">The ASCII error description. Trailing dots are removed.</param>
		public SshAgentProtocolSystemFailure(uint reason, string description) {
			m_reason = reason;
			// Trailing dots are stripped from the description before it is stored.
			m_description = description.TrimEnd('.');
			m_language = string.Empty;
		}

		public SshAgentProtocolSystemFailure(byte[] buffer, int offset, int count, Encoding encoding) {
			var reader = new SshDataReaderBigEndian(buffer, offset, count, encoding);

			// Read packet type
			var packetType = reader.ReadByte();
			if (packetType != 1) {
				var message = StringTools.FormatInvariant("Unexpected packet {0}.", packetType);
				throw new SshException(SshDisconnectReason.ProtocolError, message);
			}

			m_reason = reader.ReadUInt32();
			m_description = reader.ReadString();
			m_language = reader.ReadString();
		}

		public SshDisconnectReason Reason {
			get {
				// Values outside 1 to 15 are not mapped to the enum and read as Unknown.
				if (m_reason < 1 || m_reason > 15) {
					return SshDisconnectReason.Unknown;
				}
				return (SshDisconnectReason)m_reason;
			}
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string Message {
			get { return m_description; }
		}
	}
}
