namespace jalleza
{
	/// <summary>
	/// An open file system handle (file or directory listing).
	/// </summary>
	internal interface FileSystemHandle
	{
		/// <summary>
		/// Closes the handle; true after a normal end of use, false when it is abandoned (abort or
		/// cleanup).
		/// </summary>
		void mubei(bool p0);

		/// <summary>
		/// Sets the given fields of the item the handle is open on.
		/// </summary>
		void mpomr(FileSystemItemInfo p0);
	}
}
