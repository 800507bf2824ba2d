using System;

namespace jalleza {
	// File/directory attributes - internal view. 
	internal class ChangedAttributes {
		/// <summary>
		/// Decides the wire layout: below 4 uses numeric ids and 32-bit times, 4 and above uses
		/// names, 64-bit times and a file type.
		/// </summary>
		private int protocolVersion;
		private readonly liwid flags;
		private readonly epphs type;
		private readonly long size;
		private readonly int ownerId;
		private readonly int groupId;
		private readonly string owner;
		private readonly string group;
		private readonly uint permissions;
		private readonly long accessed;
		private readonly int accessed_nseconds;
		private readonly long created;
		private readonly int created_nseconds;
		private readonly long modified;
		private readonly int modified_nseconds;
		
		/// <summary>
		/// Dump this packet to a <c>writer</c>, for sending.
		/// </summary>
		public void Dump(SshBuffer p0) {
			// The flags go first, because they tell the reader which of the optional fields below
			// are present.
			p0.xdiih((uint)this.flags);

			// The file type byte exists only from version 4 on and is written whatever the flags
			// say.
			if (this.protocolVersion >= 4) {
				p0.zpmsz((byte)this.type);
			}

			if ((this.flags & liwid.unrje) != 0) {
				p0.WriteInt64(this.size);
			}

			// One flag covers owner and group together: numeric ids below version 4, name strings
			// from 4 on.
			if ((this.flags & liwid.suflr) != 0) {
				if (this.protocolVersion < 4) {
					p0.ywunq(this.ownerId);
					p0.ywunq(this.groupId);
				}
				else {
					p0.gufjw(this.owner);
					p0.gufjw(this.group);
				}
			}

			if ((this.flags & liwid.ldlli) != 0) {
				p0.xdiih(this.permissions);
			}

			// Before version 4 one flag covers both access and modify time, as unsigned 32-bit
			// seconds.
			if (this.protocolVersion < 4) {
				if ((this.flags & liwid.bhpdv) != 0) {
					// Clamped to the range 0 to 4294967295: a time before 1970 becomes 0 and one
					// past that range becomes the maximum, instead of wrapping on the cast.
					p0.xdiih((uint)Math.Min(4294967295L, Math.Max(0L, this.accessed)));
					p0.xdiih((uint)Math.Min(4294967295L, Math.Max(0L, this.modified)));
				}

				// Version 3 has no creation time and no subseconds, so nothing more is written.
				return;
			}

			// From version 4 on each time is 64-bit seconds, optionally followed by nanoseconds
			// when the Subseconds flag is set.
			if ((this.flags & liwid.bhpdv) != 0) {
				p0.WriteInt64(this.accessed);
				// The single Subseconds flag applies to every time that is present, so all of them
				// carry nanoseconds or none do.
				if ((this.flags & liwid.pncgq) != 0) {
					p0.ywunq(this.accessed_nseconds);
				}
			}

			if ((this.flags & liwid.fsdua) != 0) {
				p0.WriteInt64(this.created);
				if ((this.flags & liwid.pncgq) != 0) {
					p0.ywunq(this.created_nseconds);
				}
			}

			if ((this.flags & liwid.plaag) != 0) {
				p0.WriteInt64(this.modified);
				if ((this.flags & liwid.pncgq) != 0) {
					p0.ywunq(this.modified_nseconds);
				}
			}
		}

		public int Version {
			get { return this.protocolVersion; }
		}

		/// <summary>
		/// Minimal required length of this packet when serialized.
		/// </summary>
		public int Length {
			get {
				// A fixed estimate that does not depend on the flags or the version.
				return 48;
			}
		}

		/// <summary>
		/// Attribute flags.
		/// </summary>
		public liwid Flags {
			get {
				return flags; 
			}
		}

		/// <summary>
		/// File type.
		/// Note: only valid for protocol version 4 and newer, meaningless for previous versions of the protocol.
		/// </summary>
		public epphs FileType {
			get {
				return type;
			}
		}

		/// <summary>
		/// Size of the file. Valid only if corresponding bit in <see cref="ChangedAttributes.Flags"/> is set.
		/// </summary>
		public long Size {
			get {
				return size;
			}
		}

		/// <summary>
		/// Gets ID of file owner (only valid on protocol version 3 and older).
		/// </summary>
		public int OwnerId {
			get {
				return ownerId;
			}
		}

		/// <summary>
		/// Gets ID of file group (valid only on protocol version 3 and older).
		/// </summary>
		public int GroupId {
			get {
				return groupId;
			}
		}

		/// <summary>
		/// File permissions.
		/// </summary>
		public uint Permissions {
			get {
				return permissions;
			}
		}

		/// <summary>
		/// Gets creation time of file (only valid on protocol version >= 4).
		/// </summary>
		public DateTime CreationTime {
			get {
				return UnixTimeUtil.FromUnixTimestamp(created, created_nseconds);
			}
		}

		/// <summary>
		/// Gets the last access time.
		/// </summary>
		public DateTime AccessTime {
			get {
				return UnixTimeUtil.FromUnixTimestamp(accessed, accessed_nseconds);
			}
		}

		/// <summary>
		/// Gets the last modification time.
		/// </summary>
		public DateTime ChangeTime {
			get {
				return UnixTimeUtil.FromUnixTimestamp(modified, modified_nseconds);
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ChangedAttributes"/> class.
		/// </summary>
		/// <param name="version">SSH protocol version.</param>
		/// <param name="flags">Flags.</param>
		/// <param name="size">Size.</param>
		/// <param name="ownerId">User Id.</param>
		/// <param name="groupId">Group Id.</param>
		/// <param name="ownerName">User Name.</param>
		/// <param name="groupName">Group Name.</param>
		/// <param name="permissions">Permissions.</param>
		/// <param name="type">File type.</param>
		/// <param name="created">Creation time.</param>
		/// <param name="accessed">Access time.</param>
		/// <param name="modified">Change time.</param>
		public ChangedAttributes(int version,
			liwid flags,
			long size, int ownerId, int groupId, string ownerName, string groupName,
			uint permissions, epphs type,
			DateTime created,
			DateTime accessed,
			DateTime modified) {
			this.protocolVersion = version;

			// Removing these flags keeps the dump consistent, because it writes no ACL or extended
			// data.
			this.flags = flags & ~(liwid.sizpy | liwid.buobq);  // ACL and extended attributes are never sent
			this.type = type;
			this.size = size;
			this.owner = ownerName;
			this.group = groupName;
			this.ownerId = ownerId;
			this.groupId = groupId;
			this.permissions = permissions;
			// Each DateTime is split into whole seconds and the remaining nanoseconds for the wire
			// format.
			this.created = UnixTimeUtil.GetUnixSeconds(created);
			this.created_nseconds = UnixTimeUtil.GetNanoseconds(created);
			this.accessed = UnixTimeUtil.GetUnixSeconds(accessed);
			this.accessed_nseconds = UnixTimeUtil.GetNanoseconds(accessed);
			this.modified = UnixTimeUtil.GetUnixSeconds(modified);
			this.modified_nseconds = UnixTimeUtil.GetNanoseconds(modified);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangedAttributes"/> class.
		/// </summary>
		/// <param name="reader">Where to load data from.</param>
		/// <param name="version">SSH protocol version.</param>
		public ChangedAttributes(SshBuffer reader, int version) {
			this.protocolVersion = version;

			// The reading order must mirror Dump exactly; every field that follows is optional and
			// gated by these flags.
			this.flags = (liwid)reader.tzbby();

			if (this.protocolVersion >= 4) {
				// Read only from version 4 on; for older versions the type keeps its default
				// value.
				this.type = (epphs)reader.ihzvt();
			}
			if ((this.flags & liwid.unrje) != 0) {
				this.size = reader.ykius();
			}

			if ((this.flags & liwid.suflr) != 0) {
				if (this.protocolVersion < 4) {
					this.ownerId = reader.obqvw();
					this.groupId = reader.obqvw();
				}
				else {
					// From version 4 on owner and group are UTF-8 names, and the numeric ids stay
					// zero.
					this.owner = reader.dmwvr();
					this.group = reader.dmwvr();
				}
			}

			if ((this.flags & liwid.ldlli) != 0) {
				this.permissions = reader.tzbby();
			}

			if (this.protocolVersion < 4) {
				if ((this.flags & liwid.bhpdv) != 0) {
					// The same flag carries both times as unsigned 32-bit values, so they are
					// never negative.
					this.accessed = reader.tzbby();
					this.modified = reader.tzbby();
				}

				// Version 3 has the extended pairs too; they are skipped as below.
				if ((this.flags & liwid.buobq) != 0) {
					for (uint count = reader.tzbby(); count > 0; count--) {
						reader.ltvsr();
						reader.ltvsr();
					}
				}

				return;
			}

			if ((this.flags & liwid.bhpdv) != 0) {
				this.accessed = reader.ykius();
				if ((this.flags & liwid.pncgq) != 0) {
					// Clamped to 999999999 so that a malformed value cannot spill over into an
					// extra second.
					this.accessed_nseconds = (int)Math.Min(reader.tzbby(), 999999999u);
				}
			}
			
			if ((this.flags & liwid.fsdua) != 0) {
				this.created = reader.ykius();
				if ((this.flags & liwid.pncgq) != 0) {
					this.created_nseconds = (int)Math.Min(reader.tzbby(), 999999999u);
				}
			}
 
			if ((this.flags & liwid.plaag) != 0) {
				this.modified = reader.ykius();
				if ((this.flags & liwid.pncgq) != 0) {
					this.modified_nseconds = (int)Math.Min(reader.tzbby(), 999999999u);
				}
			}

			// ACL data is read only so it is skipped; it is not kept, and Dump never writes it.
			if ((this.flags & liwid.sizpy) != 0) {
				reader.ltvsr();
			}
			
			// The extended pairs are read only to advance the buffer; nothing from them is kept.
			if ((this.flags & liwid.buobq) != 0) {
				for (uint count = reader.tzbby(); count > 0; count--) {
					reader.ltvsr();
					reader.ltvsr();
				}
			}
		}
	}
}
