/*
 * File-system contract in which every member except gmlde takes a string path; files are opened
 * with a FileOpenMode, FileSystemItemInfo is read and written per path, and gmlde returns a
 * PathHelper.
 */
using System.Security.Cryptography;

namespace jalleza
{
	internal interface IPathFileSystem
	{
		wrrok fpkzo(string p0, string p1);

		IOpenFile mfyoo(string p0, FileOpenMode p1, zeopv p2);

		void qfjex(string p0);

		void xycau(string p0);

		void wpuec(string p0);

		FileSystemItemInfo ywyuo(string p0);

		void krbyl(string p0, FileSystemItemInfo p1);

		void tgztt(string p0, string p1);

		void jtpfq(string p0, string p1);

		PathHelper gmlde();
	}
}
