/*
 * Three members valued 0, 1 and 2.
 */
namespace jalleza
{
	internal enum ilcso
	{
		tyazg,
		qyfww,
		byjxg
	}
}
