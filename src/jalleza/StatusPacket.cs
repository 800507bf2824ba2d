namespace jalleza {
	// Status
	internal class StatusPacket : Packet {

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusPacket"/> class.
		/// </summary>
		/// <param name="code"><see cref="ahixb"/> code.</param>
		/// <param name="message">Status message.</param>
		public StatusPacket(ahixb code, string message)
			: base(gmgnm.xntkz) {
			this.code = code;
			this.message = message;
		}

		/// <summary>
		/// <see cref="ahixb"/> code.
		/// </summary>
		public ahixb StatusCode {
			get { return this.code; }
		}

		/// <summary>
		/// Status message.
		/// </summary>
		public string Message {
			get { return this.message; }
		}

		private readonly ahixb code;
		private readonly string message;

		/// <inheritdoc/>
		public override void Dump(SshBuffer p0) {
			// Wire order is code, then message, then language tag; the receiver expects all three.
			p0.ywunq((int)this.code);
			p0.gufjw(this.message);
			// A zero length stands for an empty string, so no language is claimed for the message.
			p0.ywunq(0);   // empty language tag
		}

	}
}
