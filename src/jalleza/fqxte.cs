/*
 * Four members numbered 0 to 3 in declaration order.
 */
namespace jalleza
{
	internal enum fqxte
	{
		vjexz,
		etinj,
		kbfis,
		vozjo
	}
}
