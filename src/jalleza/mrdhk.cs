/*
 * Generic over T0: skfro returns a jgrjx<T0> for an int, and jzwqr accepts a jgrjx<T0>.
 */
namespace jalleza
{
	internal interface mrdhk<T0>
	{
		jgrjx<T0> skfro(int p0);

		void jzwqr(jgrjx<T0> p0);
	}
}
