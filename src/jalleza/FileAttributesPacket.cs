namespace jalleza {
	// This packet is used for SSH and for SFTP (version >= 4).
	internal class FileAttributesPacket : Packet {

		/// <summary>
		/// Initializes a new instance of the <see cref="FileAttributesPacket"/> class.
		/// </summary>
		/// <param name="attributes">File attributes.</param>
		public FileAttributesPacket(ChangedAttributes attributes)
			: base(gmgnm.lrvtp) {
			// The attributes object carries its own protocol version, which decides the layout
			// when it is dumped.
			this.attributes = attributes;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FileAttributesPacket"/> class.
		/// </summary>
		/// <param name="reader">Where to load data from.</param>
		/// <param name="version">SSH protocol version.</param>
		public FileAttributesPacket(SshBuffer reader, int version)
			: base(gmgnm.lrvtp) {
				// Reading depends on the version, because file type, owner and time fields differ
				// from version 4 on.
				this.attributes = new ChangedAttributes(reader, version);
		}

		private readonly ChangedAttributes attributes;

		#region Dumping

		/// <summary>
		/// Send all the content of this packet to <paramref name="p0"/>.
		/// </summary>
		/// <param name="p0">Packet writer.</param>
		public override void Dump(SshBuffer p0) {
			// The packet body is just the attributes, with no extra header.
			this.attributes.Dump(p0);
		}

		#endregion

	}

}
