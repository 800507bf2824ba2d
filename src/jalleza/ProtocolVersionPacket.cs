using System;

namespace jalleza {
	// Protocol version
	internal class ProtocolVersionPacket : Packet {

		/// <summary>
		/// Initializes a new instance of the <see cref="ProtocolVersionPacket"/> class.
		/// </summary>
		/// <param name="version">Supported SSH version.</param>
		/// <param name="extensions">Supported extensions.</param>
		/// <param name="supported">Supported extension data.</param>
		public ProtocolVersionPacket(int version, string[] extensions, byte[] supported)
			: base(gmgnm.rftrw) {

			// Fields are assigned before the check, but a failed check throws, so the half-built
			// packet is never returned.
			this.version = version;
			this.extensions = extensions;
			this.supported = supported;

			// Extensions are written as a flat list of name and data strings, so the count must be
			// even: 4 strings give 2 pairs, and 3 throw.
			if (extensions.Length % 2 != 0)
				throw new ArgumentException("Invalid extensions", "extensions");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProtocolVersionPacket"/> class.
		/// </summary>
		/// <param name="reader">Where to read data from.</param>
		public ProtocolVersionPacket(SshBuffer reader)
			: base(gmgnm.rftrw) {
			// Only the version is read; any extension pairs that follow stay unread in the buffer.
			this.version = reader.obqvw();
		}

		/// <summary>
		/// Version.
		/// </summary>
		public int Version {
			get {
				return this.version;
			}
		}

		#region Private fields

		private readonly int version;
		private readonly string[] extensions;
		private readonly byte[] supported;

		#endregion

		#region Dumping

		/// <inheritdoc/>
		public override void Dump(SshBuffer p0) {
			p0.ywunq(this.version);

			// write version-specific extensions
			foreach (string s in this.extensions) {
				// A null entry is sent as an empty string so that the pairing of names and values
				// is kept.
				if (s == null) {
					p0.gufjw(String.Empty);
				}
				else {
					p0.gufjw(s);
				}
			}

			// The "supported" block is appended only for version 5 and only when data was given.
			if (this.version == 5 && supported != null) {
				p0.gufjw("supported");
				p0.wevyj(this.supported);
			}
		}

		#endregion


	}
}
