namespace jalleza {
	// Status
	internal class StatusPacket : Packet {

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusPacket"/> class.
		/// </summary>
		/// <param name="code"><see cref="StatusCode"/> code.</param>
		/// <param name="message">Status message.</param>
		public StatusPacket(StatusCode code, string message)
			: base(PacketType.Status) {
			this.code = code;
			this.message = message;
		}

		/// <summary>
		/// <see cref="StatusCode"/> code.
		/// </summary>
		public StatusCode StatusCode {
			get { return this.code; }
		}

		/// <summary>
		/// Status message.
		/// </summary>
		public string Message {
			get { return this.message; }
		}

		private readonly StatusCode code;
		private readonly string message;

		/// <inheritdoc/>
		public override void Dump(PacketBuffer p0) {
			// Wire order is code, then message, then language tag; the receiver expects all three.
			p0.WriteInt32((int)this.code);
			p0.WriteString(this.message);
			// A zero length stands for an empty string, so no language is claimed for the message.
			p0.WriteInt32(0);   // empty language tag
		}

	}
}
