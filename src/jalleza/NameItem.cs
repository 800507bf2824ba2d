using System;

namespace jalleza {
	/// <summary>
	/// Item in <see cref="NamesPacket"/>.
	/// </summary>
	internal class NameItem {

		/// <summary>
		/// Initializes a new instance of the <see cref="NameItem"/> class.
		/// </summary>
		/// <param name="filename">File name.</param>
		/// <param name="longname">Long filename format.</param>
		/// <param name="attributes">File attributes.</param>
		public NameItem(string filename, string longname, ChangedAttributes attributes) {
			// The version is taken from the attributes, so the name and its attributes always use
			// the same layout.
			this.version = attributes.Version;
			this.filename = filename;
			this.longname = longname;
			this.attributes = attributes;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NameItem"/> class.
		/// </summary>
		/// <param name="version">SSH protocol version.</param>
		/// <param name="path">File path.</param>
		public NameItem(int version, string path) {
			// No attributes are set here; the dump then writes an empty attribute block.
			this.version = version;
			this.filename = path;
			// The path doubles as the long name, which is only sent before version 4.
			this.longname = path;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NameItem"/> class.
		/// </summary>
		/// <param name="reader">Where to read data from.</param>
		/// <param name="version">SSH protocol version.</param>
		public NameItem(SshBuffer reader, int version) {
			this.version = version;
			this.filename = reader.iovse();
			// The long name is on the wire only before version 4, as in Dump.
			this.longname = version < 4 ? reader.iovse() : null;
			this.attributes = new ChangedAttributes(reader, version);
		}

		/// <summary>
		/// Dump this item.
		/// </summary>
		/// <param name="p0">Where to write.</param>
		public void Dump(SshBuffer p0) {
			p0.gufjw(this.filename);
			// The long listing name exists only before version 4; from version 4 on it is left out
			// of the wire format.
			if (this.version < 4) {
				p0.gufjw(this.longname);
			}

			if (this.attributes != null) {
				this.attributes.Dump(p0);
				return;
			}

			// Flags of zero mean that no optional attribute fields follow.
			p0.xdiih(0);    // empty list of attributes

			// From version 4 on a file type byte always follows the flags, even when the
			// attributes are empty.
			if (this.version >= 4) {
				p0.zpmsz(5);        // unknown file type
			}
		}

		/// <summary>
		/// Length of this item in format given by <see cref="Dump"/>.
		/// </summary>
		public int Length {
			get {
				// This uses the character counts of the names plus the fixed attribute minimum, so
				// it is an estimate rather than an exact byte count; missing attributes take the
				// flags and the file type byte that Dump writes.
				int length = this.filename.Length + (this.attributes != null ? this.attributes.Length : 5);
				if (this.version < 4) {
					length += this.longname.Length;
				}
				return length;
			}
		}

		private readonly string filename;
		private readonly string longname;
		private readonly ChangedAttributes attributes;
		private readonly int version;
	}
}
