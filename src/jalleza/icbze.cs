/*
 * uqeaj returns a T for an object and a string; phtbd takes the same pair plus a T.
 */
namespace jalleza
{
	internal interface icbze
	{
		T uqeaj<T>(object p0, string p1);

		void phtbd<T>(object p0, string p1, T p2);
	}
}
