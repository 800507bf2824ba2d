/*
 * Uint values without [Flags]; aappr and bhpdv are both 8, frspc is 445, and buobq sets only the
 * top bit.
 */
namespace jalleza
{
	internal enum liwid : uint
	{
        tovyw = 128,
		aappr = 8,
		pncgq = 256,
		bhpdv = 8,
		fsdua = 0x10,
		frspc = 445,
		plaag = 0x20,
		qukbj = 512,
		sizpy = 0x40,
		buobq = 0x80000000,
		unrje = 1,
		suflr = 2,
		ldlli = 4
	}
}
