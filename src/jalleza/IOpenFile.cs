namespace jalleza
{
	/// <summary>
	/// An open file: read, write, seek and flush to disk.
	/// </summary>
	internal interface IOpenFile : FileSystemHandle
	{
		/// <summary>
		/// Reads up to the count of bytes; 0 means the end of the file.
		/// </summary>
		int klybx(byte[] p0, int p1, int p2);

		void lpqbd(byte[] p0, int p1, int p2);

		/// <summary>
		/// Moves the position and returns the new one.
		/// </summary>
		long mcjpx(FileSeekOrigin p0, long p1);

		/// <summary>
		/// Writes the file's data through to the disk; throws NotSupportedException when the file
		/// system cannot.
		/// </summary>
		void mfvpk();
	}
}
