namespace jalleza
{
	/// <summary>
	/// Base of the file systems that implement every operation themselves.
	/// </summary>
	internal abstract class FileSystemBase : IPathFileSystem
	{
		/// <summary>
		/// Every member is abstract, so a subclass that leaves one out does not compile.
		/// </summary>
		public abstract wrrok fpkzo(string path, string mask);

		public abstract IOpenFile mfyoo(string path, FileOpenMode mode, zeopv access);

		public abstract void qfjex(string path);

		public abstract void xycau(string path);

		public abstract void wpuec(string path);

		public abstract FileSystemItemInfo ywyuo(string path);

		public abstract void krbyl(string path, FileSystemItemInfo item);

		public abstract void tgztt(string sourcePath, string targetPath);

		public abstract void jtpfq(string sourcePath, string targetPath);

		public abstract PathHelper gmlde();
	}
}
