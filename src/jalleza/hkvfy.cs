/*
 * hajjq extended with xvmeh and jbusu, which takes five holxl<byte> values and returns an int.
 */
namespace jalleza
{
	internal interface hkvfy : hajjq, System.IDisposable
	{
		void xvmeh(xgetq p0);

		int jbusu(holxl<byte> p0, holxl<byte> p1, holxl<byte> p2, holxl<byte> p3, holxl<byte> p4);
	}
}
