namespace jalleza
{
	/// <summary>
	/// Which fields of an item info (FileSystemItemInfo) are given. kcvkh marks the attribute flags.
	/// </summary>
	[System.Flags]
	internal enum bsrps
	{
		ItemType = 0x1,
		kcvkh = 0x2,
		Name = 0x4,
		Length = 0x8,
		CreationTime = 0x10,
		LastWriteTime = 0x20,
		LastAccessTime = 0x40
	}
}
