using System;
using Rebex.IO;

namespace jalleza
{
	/// <summary>
	/// Information about a file system item: type, attributes, name, length and times (UTC).
	/// Every field may be left out (null); ixhdt tells which were given, so a setter applies only
	/// those.
	/// </summary>
	internal class FileSystemItemInfo
	{
		private readonly ItemType? type;
		private readonly FileItemAttributes? attributes;
		private readonly long? length;
		private readonly DateTime? creationTime;
		private readonly DateTime? lastWriteTime;
		private readonly DateTime? lastAccessTime;

		public FileSystemItemInfo(ItemType? type, FileItemAttributes? attributes, string name, long? length, DateTime? creationTime, DateTime? lastWriteTime, DateTime? lastAccessTime)
		{
			this.type = type;
			this.attributes = attributes;
			this.azxnf = name;
			this.length = length;
			this.creationTime = creationTime;
			this.lastWriteTime = lastWriteTime;
			this.lastAccessTime = lastAccessTime;
		}

		public ItemType mkfgb
		{
			get { return this.type.GetValueOrDefault(); }
		}

		public FileItemAttributes pfbdi
		{
			get { return this.attributes.GetValueOrDefault(); }
		}

		/// <summary>
		/// Name of the item (not its path).
		/// </summary>
		public string azxnf { get; set; }

		public long wklry
		{
			get { return this.length.GetValueOrDefault(); }
		}

		public DateTime ijzno
		{
			get { return this.creationTime.GetValueOrDefault(); }
		}

		public DateTime jbbsb
		{
			get { return this.lastWriteTime.GetValueOrDefault(); }
		}

		public DateTime ksvnt
		{
			get { return this.lastAccessTime.GetValueOrDefault(); }
		}

		public bsrps ixhdt
		{
			get
			{
				bsrps given = 0;
				if (this.type.HasValue)
					given |= bsrps.ItemType;
				if (this.attributes.HasValue)
					given |= bsrps.kcvkh;
				if (this.azxnf != null)
					given |= bsrps.Name;
				if (this.length.HasValue)
					given |= bsrps.Length;
				if (this.creationTime.HasValue)
					given |= bsrps.CreationTime;
				if (this.lastWriteTime.HasValue)
					given |= bsrps.LastWriteTime;
				if (this.lastAccessTime.HasValue)
					given |= bsrps.LastAccessTime;
				return given;
			}
		}
	}
}
