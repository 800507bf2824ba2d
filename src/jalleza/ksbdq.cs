/*
 * pppgu returns an object for a string; kucpd takes a string and an object.
 */
namespace jalleza
{
	internal interface ksbdq
	{
		object pppgu(string p0);

		void kucpd(string p0, object p1);
	}
}
