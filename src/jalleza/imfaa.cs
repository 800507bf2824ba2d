/*
 * Values 0, 2 and 4 without [Flags], so 1 and 3 are unnamed.
 */
namespace jalleza
{
	internal enum imfaa
	{
		zqqpo,
		gagus = 2,
		fkrci = 4
	}
}
