/*
 * Enum declared out of value order; micqz is 0 but listed last, and iguge is 65281.
 */
namespace jalleza
{
	internal enum eafyg
	{
		nnmqv = 10,
		bucaq,
		wjknr = 13,
		iguge = 65281,
		axupc = 16,
		gemtk = 23,
		micqz = 0
	}
}
