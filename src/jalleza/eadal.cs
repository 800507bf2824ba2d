/*
 * Int enum running from -1 (cvcjb) to 6, with 4 left unnamed.
 */
namespace jalleza
{
	internal enum eadal
	{
		cvcjb = -1,
		btztw,
		pnxyh,
		zpsyt,
		ebstd,
		negps = 5,
		tzrek
	}
}
