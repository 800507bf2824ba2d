namespace jalleza
{
	/// <summary>
	/// Attributes of a file system item; the values are those of System.IO.FileAttributes
	/// (read-only, hidden, system, reparse point).
	/// </summary>
	[System.Flags]
	internal enum FileItemAttributes
	{
		lttyr = 0x1,
		vnfhs = 0x2,
		yawwk = 0x4,
		vnkyh = 0x400
	}
}
