/*
 * Two members, 0 and 1.
 */
namespace jalleza
{
	internal enum huxqr
	{
		iyjch,
		edaqd
	}
}
