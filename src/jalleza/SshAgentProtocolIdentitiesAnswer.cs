using System.Text;
using Rebex.Net;

namespace jalleza {
	/// <summary>
	/// Identities Answer
	/// </summary>
	internal class SshAgentProtocolIdentitiesAnswer : SshAgentProtocolMessage {
		/// <summary>
		/// The parsing constructor is the only way to build this message, and it reads only type 4.
		/// </summary>
		private bool m_isSensitive;
		private string m_comment;
		private string m_text;

		public string Comment {
			get { return this.m_comment; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshAgentProtocolIdentitiesAnswer"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count bytes.</param>
		/// <param name="encoding">The encoding to use.</param>
		/// <exception cref="SshException">Incorrect packet type.</exception>
		public SshAgentProtocolIdentitiesAnswer(byte[] buffer, int offset, int count, Encoding encoding) {
			var reader = new SshDataReaderBigEndian(buffer, offset, count, encoding);

			// Read packet type
			var packetType = reader.ReadByte();
			if (packetType != 4) {
				var message = StringTools.FormatInvariant("Unexpected packet {0}.", packetType);
				throw new SshException(SshDisconnectReason.ProtocolError, message);
			}

			// Fields are read in wire order: a bool, then the comment, then the text.
			this.m_isSensitive = reader.ReadBool();
			this.m_comment = reader.ReadString();
			this.m_text = reader.ReadString();
		}
	}
}
