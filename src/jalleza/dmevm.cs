/*
 * Int enum with a gap: 0 and 1, then 3 to 6, then 15.
 */
namespace jalleza
{
	internal enum dmevm
	{
		fydki,
		wxrzu,
		swgou = 3,
		gdmcr,
		ojpnd,
		pijyb,
		aaydn = 15
	}
}
