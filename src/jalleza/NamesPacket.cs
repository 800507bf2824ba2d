using System;
using System.Collections.Generic;

namespace jalleza {
	// Names
	internal class NamesPacket : Packet {

		/// <summary>
		/// Initializes a new instance of the <see cref="NamesPacket"/> class.
		/// </summary>
		/// <param name="items">Name items.</param>
		public NamesPacket(List<NameItem> items)
			: base(gmgnm.ydmcn) {
			// The list is kept as given, not copied, so later changes to it show up in the dump.
			this.nameitems = items;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NamesPacket"/> class.
		/// </summary>
		/// <param name="item">Name item.</param>
		public NamesPacket(NameItem item)
			: base(gmgnm.ydmcn) {
			// Wraps a single item, which is the usual reply to a path query.
			this.nameitems = new List<NameItem>(1);
			this.nameitems.Add(item);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NamesPacket"/> class.
		/// </summary>
		/// <param name="reader">Where to load data from.</param>
		/// <param name="version">SSH protocol version.</param>
		public NamesPacket(SshBuffer reader, int version)
			: base(gmgnm.ydmcn) {
			// The count comes first and drives the loop; a count of zero yields an empty list.
			int count = reader.obqvw();
			this.nameitems = new List<NameItem>();
			for (int i = 0; i < count; i++) {
				// Each item needs the protocol version because its layout differs before and after
				// version 4.
				NameItem nameitem = new NameItem(reader, version);
				this.nameitems.Add(nameitem);
			}
		}

		private readonly List<NameItem> nameitems;

		#region Dumping

		/// <summary>
		/// Send all the content of this packet to <paramref name="p0"/>.
		/// </summary>
		/// <param name="p0">Packet writer.</param>
		public override void Dump(SshBuffer p0) {
			// The count is written before the items, matching the order the reading constructor
			// expects.
			p0.ywunq(this.nameitems.Count);
			for (int i = 0; i < this.nameitems.Count; i++) {
				this.nameitems[i].Dump(p0);
			}
		}

		#endregion

	}
}
